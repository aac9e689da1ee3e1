/*
 * A color stored as one integer and written as a single "Color" line.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
	public class DfdColor : DfdElement
	{
		public int Value { get; set; } = 0;

		public override async Task WriteAsync(IDfdWriter writer)
		{
			await writer.WriteLineAsync("Color {0}", Value);
		}
	}
}
