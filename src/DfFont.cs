/*
 * Carries font settings (size, offsets, name, foreground and background colors) and formats them
 * as text. The constructor starts with a black foreground on a white background. ToString emits a
 * four-line Font/Mark/Text/Color block, and ToTextString emits a single line with the width,
 * height and name in that order.
 */
using System.Text;
using System.Drawing;

namespace DfdIO
{
    public class DFFont {
        private Color bkColor;
        private double deltX;
        private double deltY;
        private Color frColor;
        private double height;
        private string name;
        private double width;

        public DFFont() {
            this.frColor = Color.FromArgb(0, 0, 0);
            this.bkColor = Color.FromArgb(255, 255, 255);
        }

        public Color BkColor {
            get {
                return this.bkColor;
            }
            set {
                this.bkColor = value;
            }
        }

        public double DeltX {
            get {
                return this.deltX;
            }
            set {
                this.deltX = value;
            }
        }

        public double DeltY {
            get {
                return this.deltY;
            }
            set {
                this.deltY = value;
            }
        }

        public Color FrColor {
            get {
                return this.frColor;
            }
            set {
                this.frColor = value;
            }
        }

        public double Height {
            get {
                return this.height;
            }
            set {
                this.height = value;
            }
        }

        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }

        public double Width {
            get {
                return this.width;
            }
            set {
                this.width = value;
            }
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            // The placeholders are out of declaration order: {4} puts the name at the end of the
            // Font line, {0} and {1} give height then width, and {2} and {3} give the offsets.
            // ColorTranslator.ToWin32 packs each color as red + green*256 + blue*65536, so the
            // default black becomes 0 and white becomes 16777215. AppendLine adds one more line
            // break after the Color line.
            sb.AppendLine(string.Format("Font 0 -14 0 400 0 1 0 0 3 2 1 18 {4}\r\n" +
                                        "Mark 0.0000 0.0000 0.0000\r\n" +
                                        "Text {0} {1} 0.0000 {2} {3}\r\n" +
                                        "Color {5} {6}",
                this.height,
                this.width,
                this.deltX,
                this.deltY,
                this.name,
                ColorTranslator.ToWin32(this.frColor),
                ColorTranslator.ToWin32(this.bkColor)
            ));

            return sb.ToString();
        }

        public string ToTextString() {
            StringBuilder sb = new StringBuilder();
            // Unlike ToString, width comes before height here. AppendLine ends the result with a
            // newline, so callers get one terminated line.
            sb.AppendLine(string.Format("{0} {1} 0.000000 0 400 0 1 0 0 3 2 1 18 {2}",
                this.width,
                this.height,
                this.name
            ));
            return sb.ToString();
        }

        private int DFColorToInt(Color color) {
            int color_convert = 0;
            return color_convert;
        }
    }
}
