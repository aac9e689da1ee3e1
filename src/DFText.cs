/*
 * Holds a text string with its position, layer and font, and renders it as a FONT block followed
 * by the font's own text.
 */
namespace DfdIO
{
    public class DFText
    {
        private string layer = string.Empty;
        private string text = string.Empty;
        /// <summary>
        /// Starts null, and ToString dereferences it, so a font must be assigned before rendering.
        /// </summary>
        private DFFont font = null;
        private double x = 0.0;
        private double y = 0.0;
        private double z = 0.0;

        public DFText()
        {
        }

        public DFText(double x, double y)
        {
            X = x; Y = y;
        }


        public DFText(double x, double y, double z)
        {
            X = x; Y = y;  Z = z;
        }

        public DFFont Font { get => font; set => font = value; }
        public string Layer { get => layer; set => layer = value; }
        public string Text { get => text; set => text = value; }
        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }

        public override string ToString()
        {
            System.Text.StringBuilder dfetBuilder = new System.Text.StringBuilder();
            // Doubled braces emit literal { and } around the text; Layer is not written, and
            // AppendLine adds a trailing line break.
            dfetBuilder.AppendLine(string.Format(
                "FONT {0},{1},{2} 100\r\n{{\r\n{3}\r\n}}\r\n{4}", X, Y, Z, Text, Font.ToTextString())
                );

            return dfetBuilder.ToString();
        }
    }
}
