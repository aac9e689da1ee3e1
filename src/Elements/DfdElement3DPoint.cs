/*
 * A named point on a layer, written as one "3dPoint" line with its coordinates, style and name.
 */
using System.Threading.Tasks;

namespace DfdIO.Elements
{
	public class DfdElement3DPoint : DfdLayerElement
	{
		public DfdElement3DPoint(DfdLayer layer) : base(layer)
		{
		}

		public int Style { get; set; } = 0;
		public string Name { get; set; }
		public double X { get; set; } = 0;
		public double Y { get; set; } = 0;
		public double Z { get; set; } = 0;

		/// <summary>
		/// Sets only X and Y; Z keeps its current value.
		/// </summary>
		public void SetPoint(double x, double y)
		{
			X = x;
			Y = y;
		}
		public override async Task WriteAsync(IDfdWriter writer)
		{
			await writer.WriteLineAsync("3dPoint {0},{1},{2} {3} {4}", X, Y, Z, Style, Name);
		}
	}
}
