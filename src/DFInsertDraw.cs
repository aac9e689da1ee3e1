/*
 * Holds the placement data for one inserted drawing (layer, rectangle, name, rotation angle and
 * the rectangle of its mark text) and writes it as a text block through ToString. ToString writes
 * only the layer, the two rectangles, the name and the angle; DisplayMode, HypLink and Mark are
 * stored but not written by it.
 */
using System;
using System.Text;
using System.Drawing;

namespace DfdIO {
    public class DFInsertDraw {
        private double angle = 0.0;

        private int displayMode = 0;

        private string hypLink = String.Empty;
        private string layer = "0";
        /// <summary>
        /// Defaults to a 30 by 4 box at the origin, so until it is set ToString writes "0,0" and
        /// "30,4" for it.
        /// </summary>
        private RectangleF markTrueCoordinate = new RectangleF(0, 0, 30, 4);
        private string name = String.Empty;
        /// <summary>
        /// Left and Top are written as the first corner, and Right and Bottom (X plus Width, Y plus
        /// Height) as the second; an unset value writes "0,0" twice.
        /// </summary>
        private RectangleF coordinate;
        private DFMark mark;
        /// <summary>
        /// 显示角度
        /// </summary>
        public double Angle {
            get {
                return this.angle;
            }
            set {
                this.angle = value;
            }
        }

        /// <summary>
        /// 文字或者符号的坐标和宽高信息
        /// </summary>
        public RectangleF Coordinate {
            get {
                return this.coordinate;
            }
            set {
                this.coordinate = value;
            }
        }
        /// <summary>
        /// 显示方式
        /// </summary>
        public int DisplayMode {
            get {
                return this.displayMode;
            }
            set {
                this.displayMode = value;
            }
        }

        /// <summary>
        /// 超链接信息
        /// </summary>
        public string HypLink {
            get {
                return this.hypLink;
            }
            set {
                this.hypLink = value;
            }
        }

        /// <summary>
        /// 层名
        /// </summary>
        public string Layer {
            get {
                return this.layer;
            }
            set {
                this.layer = value;
            }
        }

        /// <summary>
        /// Mark文字
        /// </summary>
        public DFMark Mark {
            get {
                return this.mark;
            }
            set {
                this.mark = value;
            }
        }

        /// <summary>
        /// 文字真实坐标信息
        /// </summary>
        public RectangleF MarkTrueCoordinate {
            get {
                return this.markTrueCoordinate;
            }
            set {
                this.markTrueCoordinate = value;
            }
        }

        /// <summary>
        /// Draw名
        /// </summary>
        public string Name {
            get {
                return this.name;
            }

            set {
                this.name = value;
            }
        }

        /// <summary>
        /// draw转换为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // The output is eight lines, each ended by Environment.NewLine: "Layer M <layer>",
            // "Draw", the two corners of Coordinate, the name, the angle, then the two corners of
            // MarkTrueCoordinate. A Coordinate at X 10, Y 20 with width 5 and height 2 gives the
            // corner lines "10,20" and "15,22". Numbers are formatted with the current culture.
            StringBuilder sbDrawString = new StringBuilder();
            sbDrawString.Append(String.Format("Layer M {0}", layer));
            sbDrawString.Append(Environment.NewLine);
            sbDrawString.Append("Draw");
            sbDrawString.Append(Environment.NewLine);
            sbDrawString.Append($"{coordinate.Left},{coordinate.Top}");
            sbDrawString.Append(Environment.NewLine);
            sbDrawString.Append($"{coordinate.Right},{coordinate.Bottom}");
            sbDrawString.Append(Environment.NewLine);
            sbDrawString.Append(name);
            sbDrawString.Append(Environment.NewLine);
            sbDrawString.Append(angle.ToString());
            sbDrawString.Append(Environment.NewLine);
            sbDrawString.Append($"{markTrueCoordinate.Left},{markTrueCoordinate.Top}");
            sbDrawString.Append(Environment.NewLine);
            sbDrawString.Append($"{markTrueCoordinate.Right},{markTrueCoordinate.Bottom}");
            sbDrawString.Append(Environment.NewLine);
            return sbDrawString.ToString();
        }
    }
}
