/*
 * Shared base for documents: owns the class list and version, and writes the version header and
 * the class and layer section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
	public abstract class DfdBaseDocument : DfdElement
	{
		public List<DfdClass> Classes { get; } = new List<DfdClass>();
		public string Version { get; set; } = "2010";

		/// <summary>
		/// Searches linearly by exact name; a missing class is created bound to this document and
		/// appended, so repeated calls return the same instance.
		/// </summary>
		public DfdClass FindOrCreateClass(string name)
		{
			var cls = Classes.FirstOrDefault(r => r.Name == name);
			if (cls == null)
			{
				cls = new DfdClass(this) { Name = name };
				Classes.Add(cls);
			}
			return cls;
		}

		protected async Task WriteHeadAsync(IDfdWriter writer)
		{
			await writer.WriteLineAsync("Version {0}", Version);
		}

		protected async Task WriteLayersAsync(IDfdWriter writer)
		{
			foreach (var cls in Classes)
			{
				await writer.WriteLineAsync("Class {0}", cls.Name);
			}
			await writer.WriteLineAsync();
			// After the class names and a blank line, each class emits all its layer headers
			// before any layer body.
			foreach (var cls in Classes)
			{
				foreach (var layer in cls.Layers)
				{
					await writer.WriteLineAsync("Layer M {0}", layer.Name);
					await writer.WriteLineAsync("Layer {0}", layer.Status);
					await writer.WriteLineAsync();
				}

				foreach (var layer in cls.Layers)
				{
					await layer.WriteAsync(writer);
				}
			}
		}

	}
}
