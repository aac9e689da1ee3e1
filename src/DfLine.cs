/*
 * Represents a polyline as a list of DfPoint with a line type, on top of the inherited layer and
 * name, and writes itself in the DFD Pline text form. Points is created empty on first read, so
 * callers can add to a new line straight away.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DfdIO {
    /// <summary>
    /// 线要素
    /// </summary>
    public class DfLine : DfElement {
        private List<DfPoint> points;
        /// <summary>
        /// Only Close changes the output: ToString then writes a "C" line after the points.
        /// </summary>
        private LineTypeEnum lineType = LineTypeEnum.Original;
        /// <summary>
        /// 线要素初始化
        /// </summary>
        public DfLine() {
        }

        public DfLine(List<DfPoint> points) {
            this.points = points;
        }
        /// <summary>
        /// 线类型枚举值
        /// </summary>
        public LineTypeEnum LineType {
            get {
                return this.lineType;
            }
            set {
                this.lineType = value;
            }
        }

        /// <summary>
        /// 线点集合属性
        /// </summary>
        public List<DfPoint> Points {
            get {
                if (this.points == null) {
                    this.points = new List<DfPoint>();
                }
                return this.points;
            }

            set {
                this.points = value;
            }
        }

        /// <summary>
        /// 是否是环线
        /// </summary>
        public bool IsPolyline {
            // Returns true when the length along the points is more than 10 times the gap between
            // the first and last point. The path (0,0), (10,0), (10,10), (0,10) has length 30 and
            // gap 10, a ratio of 3, so it gives false; adding (0,1) makes the length 39 and the
            // gap 1, so it gives true. A gap of 0 gives an infinite ratio and true, unless all the
            // points coincide. Fewer than 3 points give false.
            get {
                if (this.Points == null || this.Points.Count < 3) {
                    return false;
                }
                int iCount = this.Points.Count;
                double d1 = 0;
                for (int i = 1; i < iCount; i++) {
                    d1 += Math.Sqrt(Math.Pow(Points[i].X - Points[i - 1].X, 2) + Math.Pow(Points[i].Y - Points[i - 1].Y, 2));
                }

                double d2 = Math.Sqrt(Math.Pow(Points[0].X - Points[iCount - 1].X, 2) + Math.Pow(Points[0].Y - Points[iCount - 1].Y, 2));
                var d3 = d1 / d2;
                if (d3 > 10) {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 闭合数据
        /// </summary>
        public void CloseData() {
            // Appends a new point at the first point's X and Y when the ends differ by 1e-10 or
            // more in X or Y. Fewer than 2 points are left as they are.
            double dAccuracyLess = 1e-10;
            int iCount = this.Points.Count;
            if (iCount < 2) {
                return;
            }
            if (Math.Abs(Points[0].X - Points[iCount - 1].X) < dAccuracyLess && Math.Abs(Points[0].Y - Points[iCount - 1].Y) < dAccuracyLess) {
                return;
            }
            Points.Add(new DfPoint(Points[0].X, Points[0].Y));
        }

        /// <summary>
        /// 复制对象
        /// </summary>
        /// <returns></returns>
        public DfLine Copy() {
            DfLine aLine = new DfLine();
            aLine.Layer = Layer;
            aLine.Name = this.Name;
            aLine.LineType = this.lineType;
            var array = new DfPoint[this.Points.Count];
            aLine.Points.AddRange(Points.ToArray());
            return aLine;
        }

        /// <summary>
        /// 复制到对象
        /// </summary>
        /// <param name="lineDes"></param>
        public void CopyTo(DfLine lineDes) {
            // Existing destination points are cleared first, so the destination ends with exactly
            // this line's point entries, in the same order.
            if (lineDes.points != null && lineDes.points.Count > 0) {
                lineDes.points.Clear();
            }
            lineDes.Layer = Layer;
            lineDes.Name = this.Name;
            lineDes.LineType = this.lineType;
            var array = new DfPoint[this.Points.Count];
            lineDes.Points.AddRange(Points.ToArray());
        }

        public void RemovePoints(int index) {
            // Removes every point from index to the end. An index equal to Count removes nothing,
            // and an index outside 0 to Count throws ArgumentOutOfRangeException.
            this.Points.RemoveRange(index, this.Points.Count - index);
        }
        /// <summary>
        /// 转为字符串 \r\n换行
        /// </summary>
        /// <returns></returns>
        public override String ToString(bool withLayer = true) {
            // A line with no points writes nothing. For layer Coal, name A and points (1,2),
            // (3.5,4) the text is "Layer M Coal", "Pline.A", "1,2", "3.5,4", then two empty lines.
            if (this.points == null || this.points.Count == 0) {
                return String.Empty;
            }
            StringBuilder strLine = new StringBuilder();
            if (withLayer) {
                if (this.Layer != null && this.Layer.Length > 0) {
                    strLine.Append("Layer M " + this.Layer);
                    strLine.Append("\r\n");
                }
            }
            strLine.Append("Pline");

            if (this.Name != null && this.Name.Length > 0) {
                strLine.Append(".");
                strLine.Append(this.Name);
            }
            strLine.Append("\r\n");

            for (int i = 0; i < this.points.Count; i++) {
                strLine.Append(points[i].X.ToString(CultureInfo.InvariantCulture));
                strLine.Append(",");
                strLine.Append(points[i].Y.ToString(CultureInfo.InvariantCulture));
                strLine.Append("\r\n");
            }

            //添加结束标识符号
            if (this.lineType == LineTypeEnum.Close) {
                strLine.Append("C");//添加结束标识符号
                strLine.Append("\r\n");
            }

            strLine.Append("\r\n");
            strLine.Append("\r\n");

            return strLine.ToString();
        }
    }
}
