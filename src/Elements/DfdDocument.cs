/*
 * Top-level document that adds symbols to the base classes and layers; it is parsed from a file or
 * reader and saved through a stream writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
	public class DfdDocument : DfdBaseDocument
	{
		public List<DfdSymbol> Symbols { get; } = new List<DfdSymbol>();

		public static async Task<DfdDocument> ParseAsync(string filename)
		{
			// Opened read-only while allowing others to read and write; the parse is awaited
			// inside the usings, so the streams stay open until it finishes.
			using (var fs = File.Open(
				filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (var stream = new BufferedStream(fs))
			using (var reader = new DfdStreamReader(stream))
			{
				return await ParseAsync(reader);
			}
		}

		public static async Task<DfdDocument> ParseAsync(IDfdReader reader)
		{
			var doc = new DfdDocument();
			await DfdParser.Parse(doc, reader);
			return doc;
		}

		public DfdSymbol CreateSymbol(string name)
		{
			var symbol = new DfdSymbol() { Name = name };
			Symbols.Add(symbol);
			return symbol;
		}

		public async Task SaveAsync(string filename)
		{
			using (var writer = new DfdStreamWriter(filename))
			{
				await writer.WriteDocumentAsync(this);
			}
		}

		/// <summary>
		/// Writes the header first, then the symbols, then the classes and layers.
		/// </summary>
		public override async Task WriteAsync(IDfdWriter writer)
		{
			await WriteHeadAsync(writer);

			foreach (var symbol in Symbols)
			{
				await symbol.WriteAsync(writer);
			}

			await WriteLayersAsync(writer);
		}
	}
}
