/*
 * A layer element with no data of its own beyond the base.
 */
namespace DfdIO.Elements
{
	public class DfdElementDonut : DfdLayerElement
	{
		public DfdElementDonut(DfdLayer layer) : base(layer)
		{
		}
	}
}
