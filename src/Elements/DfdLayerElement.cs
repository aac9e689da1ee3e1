/*
 * Base for elements placed on a layer, carrying an optional color that is written only when set.
 */
using System.Drawing;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
	public abstract class DfdLayerElement : DfdElement
	{
		protected DfdLayerElement(DfdLayer layer)
		{
			Layer = layer;
		}

		public DfdColor Color { get; set; }
		public DfdLayer Layer { get; internal set; }

		/// <summary>
		/// ToWin32 packs the color as blue-green-red, so pure red gives 255.
		/// </summary>
		public void SetColor(Color c)
		{
			Color = new DfdColor() { Value = ColorTranslator.ToWin32(c) };
		}

		public override async Task WriteAsync(IDfdWriter writer)
		{
			if (Color != null)
			{
				await Color.WriteAsync(writer);
			}
		}
	}
}
