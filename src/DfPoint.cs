/*
 * A point with three coordinates that can print itself as a "3dPoint" record, plus a helper that
 * reverses point arrays; Layer and Name are inherited from DfElement.
 */
namespace DfdIO
{
    public class DfPoint : DfElement
    {
        private int l;
        private double x;
        private double y;
        private double z;

        public DfPoint()
        {
        }
        public DfPoint(double x, double y)
        {
            X = x; Y = y;
        }

        public DfPoint(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        public int L { get => l; set => l = value; }
        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }

        /// <summary>
        /// Builds a new array in reverse order, e.g. [a,b,c] gives [c,b,a]; the input array is left
        /// as is and the same point objects are shared.
        /// </summary>
        public static DfPoint[] ReverseList(DfPoint[] dfpArray)
        {
            int num = dfpArray.Length;
            DfPoint[] pArray = new DfPoint[num];
            for (int i = 0; i < num; i++)
            {
                pArray[i] = dfpArray[num - 1 - i];
            }
            return pArray;
        }

        /// <summary>
        /// Optionally prefixes a "Layer M" line, writes the coordinates with a fixed 0 before Name,
        /// then adds a blank line; L is not written.
        /// </summary>
        public override string ToString(bool withLayer)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (withLayer)
            {
                stringBuilder.AppendLine("Layer M " + Layer);
            }
            stringBuilder.AppendLine(string.Format("3dPoint {0},{1},{2} 0 {3}", new object[] { X, Y, Z, Name }));
            stringBuilder.AppendLine();
            return stringBuilder.ToString();
        }

    }
}
