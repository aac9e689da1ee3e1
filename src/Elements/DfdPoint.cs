/*
 * A bare X and Y pair, used as one vertex of a DfdElementLine.
 */
namespace DfdIO.Elements
{
    public class DfdPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
