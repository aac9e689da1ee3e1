/*
 * Describes a regular X/Y grid by per-axis minimum and step, with counts, Z range and flat data.
 */
namespace DfdIO
{
    public class ElementMesh
    {
        public short DataFormat { get; set; } = 1;
        public double XMax { get; set; }
        public double XMin { get; set; }
        public double XStep { get; set; }
        public double YMax { get; set; }
        public double YMin { get; set; }
        public double YStep { get; set; }
        public long NumX { get; set; } = 0;
        public long NumY { get; set; } = 0;
        public double ZMax { get; set; }
        public double ZMin { get; set; }
        public double[] Data { get; set; }
        /// <summary>
        /// Gives the X coordinate of a column index, e.g. XMin 10, XStep 0.5 and index 4 give 12;
        /// the index is not checked against NumX.
        /// </summary>
        public double X(int index)
        {
            return XMin + index * XStep;
        }
        public double Y(int index)
        {
            return YMin + index * YStep;
        }
    }
}
