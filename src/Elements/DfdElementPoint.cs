/*
 * A layer element that stores one point's X, Y and Z; DfdLayer.CreatePoint fills them from text.
 */
namespace DfdIO.Elements
{
    public class DfdElementPoint : DfdLayerElement
    {
        public DfdElementPoint(DfdLayer layer) : base(layer)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
