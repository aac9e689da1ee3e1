/*
 * Converts between DFD drawing text and DfLine and DfPoint objects. The writers emit a "Layer M
 * <name>" line only when the layer changes, followed by either "Pline" blocks of X,Y lines closed
 * by a blank line or "3dPoint X,Y,Z L Name" records. The readers first call SkipHeadDFD to consume
 * the header and find the first layer line. They then read the rest line by line, keeping the
 * current layer and a flag that says whether a line is open. GetLineListFromDmlString pulls each
 * Data element out of XML and passes its content to the internal line parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Linq;
using System.Data;
using System.Xml;

namespace DfdIO {
    public class DfFormat {

        #region 将线对象转换成字符串
        /// <summary>
        /// 生成Dfd图形文件格式(线)
        /// </summary>
        /// <param name="dfLineList">线数据集合</param>
        /// <returns></returns>
        public static string DflineToString(List<DfLine> dfLineList) {
            var sbString = new StringBuilder();
            // Starting at "0" means lines on layer "0" that come first get no layer line; for
            // layers 0, A, A only one "Layer M A" is written, before the second line.
            var currentLayer = "0";
            //生成数据
            foreach (DfLine line in dfLineList) {
                if (line.Layer != currentLayer) {
                    currentLayer = line.Layer;
                    sbString.AppendLine(String.Format("Layer M {0}", currentLayer));
                }
                //线名称
                sbString.AppendLine(String.Format("Pline.{0}", line.Name));
                //点
                foreach (DfPoint p in line.Points) {
                    // Null entries are dropped; coordinates use the invariant culture, so 1.5 is
                    // written with a dot, as the readers parse it.
                    if (p != null) {
                        sbString.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y));
                    }
                }
                // The blank line closes the Pline block for the readers. An empty Name gives the
                // header "Pline.", which both line parsers read back as an empty name.
                sbString.AppendLine();
            }
            return sbString.ToString();
        }
        #endregion

        #region 通过文本数据获得线数据
        /// <summary>
        /// 读取DFD文本获得线要素数据
        /// </summary>
        /// <param name="dataString">文本数据</param>
        /// <param name="lineLayer">层名，只返回传入层名匹配的线</param>
        /// <returns></returns>
        public static List<DfLine> GetLineListFromString(string dataString, string lineLayer, int fuzzyQuery, bool isBorder) {
            // Returns the lines on layers that pass the filter. With fuzzyQuery 1 a layer passes
            // when its name contains lineLayer; otherwise the name must equal lineLayer. An empty
            // lineLayer, or isBorder true, turns the filter off. Only X and Y are kept from each
            // point line.
            List<DfLine> lineList = new List<DfLine>();  //返回的线要素集合

            TextReader reader = new StringReader(dataString);
            String currentLayer = String.Empty;
            DfPoint point = new DfPoint();
            String[] pointArray = null;
            int flag = 0;
            DfLine tempLine = new DfLine();

            // SkipHeadDFD returns the first top-level line containing " M " outside any New/EndNew
            // block, or an empty string when none exists.
            string strLayerInfo = SkipHeadDFD(reader);
            // With no layer line at depth 0 there are no lines, and an empty list, not null, is
            // returned.
            if (strLayerInfo.Length == 0) {
                return lineList;
            }

            // Drops the 8-character "Layer M " prefix, so "Layer M Coal" gives "Coal"; a header
            // line shorter than 8 characters makes Substring throw.
            currentLayer = strLayerInfo.Substring(8, strLayerInfo.Length - 8);

            while (reader.Peek() >= 0) {
                //跳过W头块
                strLayerInfo = reader.ReadLine();

                // "W " lines are skipped before any other test, so they never close an open line.
                if (strLayerInfo.StartsWith("W ")) {
                    continue;
                }
                //更换层
                if (strLayerInfo.StartsWith("Layer M ")) {
                    // There is no continue here, so the layer line goes on through the filter. If
                    // the layer passes and a line is open, the point step splits it into fewer
                    // than two fields (for a name without commas), and that closes the line. If
                    // the layer fails the filter, the open line stays open until the next layer
                    // line that passes.
                    currentLayer = strLayerInfo.Substring(8, strLayerInfo.Length - 8);
                }

                //不是陷落柱外边界线
                if (!string.IsNullOrEmpty(lineLayer) && !isBorder) {
                    if (fuzzyQuery == 1) {
                        if (currentLayer.IndexOf("\\" + lineLayer + "\\") < 0 &&
                        currentLayer.IndexOf(lineLayer + "\\") < 0 &&
                        currentLayer.IndexOf(lineLayer) < 0) {
                            continue;
                        }
                    }
                    else {
                        if (currentLayer != lineLayer) {
                            continue;
                        }
                    }
                }
             
                //是一个线的开始
                if (strLayerInfo.StartsWith("Pline", StringComparison.CurrentCultureIgnoreCase)) {
                    // A Pline header right after the vertices ends the open line as a blank would.
                    if (flag == 1) {
                        lineList.Add(tempLine);
                    }
                    // The new line takes the layer current at its header. The Pline test ignores
                    // case, so "PLINE.A" also starts a line.
                    tempLine = new DfLine();
                    tempLine.Layer = currentLayer;
                    // A bare "Pline" gives an empty name; otherwise the first 6 characters
                    // ("Pline" and its separator) are dropped, so "Pline.F12" gives "F12".
                    if (strLayerInfo.Length == 5) {
                        tempLine.Name = string.Empty;
                    }
                    else {
                        tempLine.Name = strLayerInfo.Substring(6, strLayerInfo.Length - 6);
                    }
                    flag = 1;
                    continue;
                }

                //是一个线的结束，返回线
                if ((flag == 1) && (strLayerInfo.Length == 0)) {
                    // An empty line closes the open line and adds it, even when it has no points.
                    flag = 0;
                    lineList.Add(tempLine);
                    continue;
                }

                //从字符串创建DfPoint对象数组成员
                if (flag == 1) {
                    pointArray = strLayerInfo.Split(',');
                    if (pointArray.Length < 2) {
                        flag = 0;
                        lineList.Add(tempLine);
                        continue;
                    }
                    tempLine.Points.Add(new DfPoint(Convert.ToDouble(pointArray[0], CultureInfo.InvariantCulture), Convert.ToDouble(pointArray[1], CultureInfo.InvariantCulture)));
                }
            }

            // A line still open when the text ends, with no blank line after it, is added here.
            if (flag == 1 && tempLine != null) {
                flag = 0;
                lineList.Add(tempLine);
            }

            return lineList;
        }
        #endregion

        #region 通过文本数据获得点数据
        public static DfPoint[] GetPointFromData(string spliter) {
            List<DfPoint> pointList = new List<DfPoint>();


            return pointList.ToArray();
        }

        /// <summary>
        /// Reads every "3dPoint" record into a DfPoint tagged with the layer current at that
        /// record, with no layer filter. Unlike the line parser, it returns null, not an empty
        /// list, when no layer line is found.
        /// </summary>
        public static List<DfPoint> GetPointListFromString(string dataString) {
            List<DfPoint> pointList = new List<DfPoint>();

            TextReader reader = new StringReader(dataString);

            String currentLayer;
            DfPoint point = new DfPoint();
            String[] pointArray = null;
            String[] addArray = null;

            string strLayerInfo = SkipHeadDFD(reader);
            if (strLayerInfo.Length <= 0) {
                return null;
            }
            currentLayer = strLayerInfo.Substring(8, strLayerInfo.Length - 8);

            while (reader.Peek() >= 0) {
                strLayerInfo = reader.ReadLine();

                //更换层
                if (strLayerInfo.StartsWith("Layer M ")) {
                    currentLayer = strLayerInfo.Substring(8, strLayerInfo.Length - 8);
                    continue;
                }

                //是一个点
                if (strLayerInfo.StartsWith("3dPoint ")) {
                    point = new DfPoint();
                    // The record layout is "3dPoint X,Y,Z L Name". The text after the 8-character
                    // prefix is split on commas, and the third field is split on spaces into Z,
                    // the unread L and the name. "3dPoint 10,20,5 0 W1" gives X 10, Y 20, Z 5 and
                    // the name "W1". Only the first word of a name with spaces is kept, and a
                    // record with fewer fields throws IndexOutOfRangeException.
                    pointArray = strLayerInfo.Substring(8, strLayerInfo.Length - 8).Split(',');
                    addArray = pointArray[2].Split(' ');
                    //添单个点
                    point.X = Convert.ToDouble(pointArray[0], CultureInfo.InvariantCulture);
                    point.Y = Convert.ToDouble(pointArray[1], CultureInfo.InvariantCulture);
                    point.Z = Convert.ToDouble(addArray[0], CultureInfo.InvariantCulture);
                    point.Name = addArray[2];
                    point.Layer = currentLayer;
                    pointList.Add(point);
                    continue;
                }
            }

            reader.Close();

            return pointList;
        }
        #endregion

        #region 通过点数据生成引线字符串
        public static string GetStringFromLine(List<DfLine> pointArray) {
            return DflineToString(pointArray);
        }
        #endregion

        #region 通过点数据生成点字符串
        /// <summary>
        /// Writes one "3dPoint X,Y,0 0 Name" record per point, in the layout GetPointListFromString
        /// reads, with Z and L written as 0. Starting from "0", a layer line is written only when a
        /// non-empty layer differs from the one before. A point with an empty layer always gets its
        /// own "Layer M 0" line. Points on "0", "A", "A" give one layer line, "Layer M A". X and Y
        /// use the current culture.
        /// </summary>
        public static string GetStringFromPoint(DfPoint[] pointArray) {
            StringBuilder stringResult = new StringBuilder(String.Empty);

            String currentLayer = "0";

            foreach (DfPoint oneElement in pointArray) {
                if (oneElement.Layer.Length > 0) {
                    if (oneElement.Layer == currentLayer) {
                        stringResult.Append("3dPoint ");
                        stringResult.Append(oneElement.X.ToString());
                        stringResult.Append(",");
                        stringResult.Append(oneElement.Y.ToString());
                        stringResult.Append(",");
                        stringResult.Append("0 0 ");
                        stringResult.Append(oneElement.Name.ToString());
                        stringResult.Append("\r\n");
                    }
                    else {
                        stringResult.Append("Layer M ");
                        stringResult.Append(oneElement.Layer);
                        stringResult.Append("\r\n");
                        stringResult.Append("3dPoint ");
                        stringResult.Append(oneElement.X.ToString());
                        stringResult.Append(",");
                        stringResult.Append(oneElement.Y.ToString());
                        stringResult.Append(",");
                        stringResult.Append("0 0 ");
                        stringResult.Append(oneElement.Name.ToString());
                        stringResult.Append("\r\n");
                        currentLayer = oneElement.Layer;
                    }
                }
                else {
                    stringResult.Append("Layer M 0");
                    stringResult.Append("\r\n");

                    stringResult.Append("3dPoint ");
                    stringResult.Append(oneElement.X.ToString());
                    stringResult.Append(",");
                    stringResult.Append(oneElement.Y.ToString());
                    stringResult.Append(",");
                    stringResult.Append("0 0 ");
                    stringResult.Append(oneElement.Name.ToString());
                    stringResult.Append("\r\n");
                    currentLayer = "0";
                }

            }
            return stringResult.ToString();
        }

        /// <summary>
        /// Produces the same text as the array overload, for a list.
        /// </summary>
        public static string GetStringFromPoint(List<DfPoint> pointList) {
            StringBuilder stringResult = new StringBuilder(String.Empty);

            String currentLayer = "0";

            foreach (DfPoint oneElement in pointList) {
                if (oneElement.Layer.Length > 0) {
                    if (oneElement.Layer == currentLayer) {
                        stringResult.Append("3dPoint ");
                        stringResult.Append(oneElement.X.ToString());
                        stringResult.Append(",");
                        stringResult.Append(oneElement.Y.ToString());
                        stringResult.Append(",");
                        stringResult.Append("0 0 ");
                        stringResult.Append(oneElement.Name.ToString());
                        stringResult.Append("\r\n");
                    }
                    else {
                        stringResult.Append("Layer M ");
                        stringResult.Append(oneElement.Layer);
                        stringResult.Append("\r\n");
                        stringResult.Append("3dPoint ");
                        stringResult.Append(oneElement.X.ToString());
                        stringResult.Append(",");
                        stringResult.Append(oneElement.Y.ToString());
                        stringResult.Append(",");
                        stringResult.Append("0 0 ");
                        stringResult.Append(oneElement.Name.ToString());
                        stringResult.Append("\r\n");
                        currentLayer = oneElement.Layer;
                    }
                }
                else {
                    stringResult.Append("Layer M 0");
                    stringResult.Append("\r\n");

                    stringResult.Append("3dPoint ");
                    stringResult.Append(oneElement.X.ToString());
                    stringResult.Append(",");
                    stringResult.Append(oneElement.Y.ToString());
                    stringResult.Append(",");
                    stringResult.Append("0 0 ");
                    stringResult.Append(oneElement.Name.ToString());
                    stringResult.Append("\r\n");
                    currentLayer = "0";
                }

            }
            return stringResult.ToString();
        }

        /// <summary>
        /// Writes one unnamed Pline on lineLayer from the non-null points, then lineType on a line
        /// of its own, then a blank line that closes the block. The internal line parser skips a
        /// one-word lineType such as "C", while the public parser closes the line at it.
        /// Coordinates use the current culture.
        /// </summary>
        public static string MakeLine(DfPoint[] trackPoint, string lineLayer, string lineType) {
            StringBuilder stringBuffer = new StringBuilder(String.Empty);
            stringBuffer.Append("Layer M " + lineLayer);
            stringBuffer.Append("\r\n");

            stringBuffer.Append("Pline");
            stringBuffer.Append("\r\n");

            for (int i = 0; i < trackPoint.Length; i++) {
                if (trackPoint[i] == null) {
                    continue;
                }
                stringBuffer.Append(trackPoint[i].X);
                stringBuffer.Append(",");
                stringBuffer.Append(trackPoint[i].Y);
                stringBuffer.Append("\r\n");
            }

            stringBuffer.Append(lineType);
            stringBuffer.Append("\r\n");

            stringBuffer.Append("\r\n");
            return stringBuffer.ToString();
        }
        #endregion

        #region 通过层名取得子层名列表
        /// <summary>
        /// Returns the name of every layer line whose name contains layerName, once for each time
        /// that line appears, so a layer that comes back later in the text is listed again. Only
        /// lines that start with "Layer M " count.
        /// </summary>
        public static List<string> SearchChildLayers(string data, string layerName) {
            List<string> lst = new List<string>();

            TextReader reader = new StringReader(data);
            // The first layer line, which SkipHeadDFD consumed, is checked like the lines after it.
            string currentLayer = "0";

            // The loop ends when ReadLine returns null. If SkipHeadDFD found nothing, its empty
            // string matches no test and the loop reads on to the end.
            for (string strLayerInfo = SkipHeadDFD(reader); strLayerInfo != null; strLayerInfo = reader.ReadLine()) {
                if (strLayerInfo.StartsWith("W ")) {
                    continue;
                }
                if (strLayerInfo.StartsWith("Layer M ")) {
                    currentLayer = strLayerInfo.Substring(8, strLayerInfo.Length - 8);
                    if (currentLayer.IndexOf("\\" + layerName + "\\") >= 0 || currentLayer.IndexOf(layerName + "\\") >= 0 ||
                        (currentLayer.IndexOf(layerName) >= 0)) {
                        lst.Add(currentLayer);
                    }
                }
            }
            return lst;
        }
        #endregion

        #region 生成图形字块，每两行以\r\n分隔，包括颜色
        /// <summary>
        /// 生成图形字块，每两行以\r\n分隔，包括颜色
        /// </summary>
        /// <param name="dataBlock">带格式的矿名与绘制注记代码</param>
        /// <returns>绘图文件注记代码块 </returns>
        public static string ToDfdFont(string dataBlock, string layerName) {
            var sb = new StringBuilder();
            string line;
            var sr = new StringReader(dataBlock);
            // All entries go under one layer line for layerName.
            sb.Append(String.Format("Layer M {0}" + Environment.NewLine, layerName));
            line = sr.ReadLine();
            //按行读取
            while (line != null) {
                //按逗号分隔
                var arline = line.Split(',');
                //偏移注记
                double thisH = Convert.ToDouble(arline[0]) + 15;
                // Each input line is "X,Y,text,...". X is moved by 15 and Y is kept, and each
                // non-empty text field after the first two goes on its own line between braces,
                // with trailing spaces trimmed. "100,200,Well A" gives "FONT 115,200,0.00000000
                // 148", "{", "Well A", "}". X is parsed with the current culture, and a line with
                // fewer than two fields throws.
                sb.AppendLine(String.Format("FONT {0},{1},0.00000000 148", thisH, arline[1]));
                sb.AppendLine("{");
                //2位开始直接添加至字符串
                for (int i = 2; i < arline.Length; i++) {
                    if (arline[i].Length > 0) {
                        sb.AppendLine(arline[i].TrimEnd());
                    }
                }
                sb.AppendLine("}");
                sb.AppendLine("4.200000 11.000000 0.000000 0 400 0 0 0 0 3 2 1 2 宋体");     //字体属性 大小 方向 印刷否 字体颜色索引 方式 位置（左下 中心居上 中心 中下） 字体名称
                //读取下一行
                line = sr.ReadLine();
            }
            return sb.ToString();
        }
        #endregion

        #region 通过属性生成注记字符串
        /// <summary>
        /// Writes one "3dPoint X,Y,Z L Name" record per row, reading each part from its column. A
        /// negative zIndex or lIndex writes 0 for that part, and a negative layerIndex puts every
        /// row on layer "0". curLayer starts empty, so the first row always gets a layer line and
        /// later rows get one only when the layer changes. A row with name W1, X 10 and Y 20 and no
        /// Z or L column gives "3dPoint 10,20,0 0 W1".
        /// </summary>
        public static string ToDfdPoint(DataTable dataTable, int nameIndex, int xIndex, int yIndex, int zIndex, int lIndex, int layerIndex) {
            const string defaultLayer = "0";
            var sb = new StringBuilder();
            var curLayer = string.Empty;
            string newLayer = "0";
            string z = "0";
            //生成数据
            for (int i = 0; i < dataTable.Rows.Count; i++) {
                if (curLayer != (layerIndex < 0 ? defaultLayer : dataTable.Rows[i][layerIndex].ToString())) {
                    if (layerIndex < 0) {
                        curLayer = defaultLayer;
                    }
                    else {
                        curLayer = dataTable.Rows[i][layerIndex].ToString();
                    }
                    sb.AppendLine(String.Format("Layer M {0}", curLayer));
                }
                //z 枚举值
                if (zIndex < 0) {
                    z = "0";
                }
                else {
                    z = dataTable.Rows[i][zIndex].ToString();
                }
                //l 层名
                if (lIndex < 0) {
                    newLayer = "0";
                }
                else {
                    newLayer = dataTable.Rows[i][lIndex].ToString();
                }
                sb.AppendLine(String.Format("3dPoint {0},{1},{2} {3} {4}", dataTable.Rows[i][xIndex], dataTable.Rows[i][yIndex], z, newLayer, dataTable.Rows[i][nameIndex]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 生成图形dfd数据
        /// </summary>
        /// <param name="dataBlock">注记数据文本块，字段间以“,”分隔</param>
        /// <param name="nameIndex">名称字段所在列号</param>
        /// <param name="xIndex">X坐标 字段所在列号</param>
        /// <param name="yIndex">Y坐标 字段所在列号</param>
        /// <param name="zIndex">Z坐标(枚举类型ID)字段所在列号</param>
        /// <param name="lIndex">L层名字段所在列号</param>
        /// <param name="layerIndex">图层名或索引所在列号</param>
        /// <returns>返回按行分隔的图形DFD注记代码</returns>
        public static string ToDfdPoint(string dataBlock, int nameIndex, int xIndex, int yIndex, int zIndex = -1, int lIndex = -1, int layerIndex = -1) {
            // Uses the same record layout as the DataTable overload, splitting each line of
            // dataBlock on commas into the columns. A line with fewer fields than an index needs
            // throws IndexOutOfRangeException.
            var sb = new StringBuilder();
            string line;
            var sr = new StringReader(dataBlock);
            string[] strings;
            string CurLayer = string.Empty;
            string z = "0";
            string l = "0";
            line = sr.ReadLine();
            while (line != null) {
                strings = line.Split(',');
                if (layerIndex >= 0) {
                    // A layer line is written only when the layer differs from the row before, so
                    // rows on A, A, B, A give three layer lines.
                    if (CurLayer != strings[layerIndex]) {
                        CurLayer = strings[layerIndex];
                        sb.Append(String.Format("Layer M {0}" + Environment.NewLine, CurLayer));
                    }
                }
                else if (CurLayer.Length == 0) {
                    // Without a layer column every row goes on layer "0", as in the DataTable overload.
                    CurLayer = "0";
                    sb.Append("Layer M 0" + Environment.NewLine);
                }
                if (zIndex < 0) {
                    z = "0";
                }
                else {
                    z = strings[zIndex];
                }
                if (lIndex < 0) {
                    l = "0";
                }
                else {
                    l = strings[lIndex];
                }
                sb.Append(String.Format("3dPoint {0},{1},{2} {3} {4}" + Environment.NewLine, strings[xIndex], strings[yIndex], z, l, strings[nameIndex]));
                line = sr.ReadLine();
            }
            return sb.ToString();
        }

        #endregion
        #region 方法 导出数据赋值给DfdLine线要素
        /// <summary>
        /// 导出数据赋值给DfdLine线要素
        /// </summary>
        /// <param name="dataString">字符串数据</param>
        /// <returns></returns>
        internal static List<DfLine> GetLineListFromDmlString(string dataString) {
            // Collects the lines of every Data element in document order, parsing each element's
            // inner markup with the internal GetLineListFromString.
            List<DfLine> pointList = new List<DfLine>();
            TextReader reader = new StringReader(dataString);
            var xmlReader = new XmlTextReader(reader);
            // With no resolver, external resources named in the XML are not fetched.
            xmlReader.XmlResolver = null;
            // ReadInnerXml already moves past the end tag, so the node it stops on is tested before reading on.
            while (!xmlReader.EOF) {
                if (xmlReader.NodeType == XmlNodeType.Element) {
                    if (xmlReader.Name == "Data") {
                        // ReadInnerXml returns raw markup, so entities such as &amp; stay escaped
                        // in the text given to the parser.
                        var data = xmlReader.ReadInnerXml();
                        pointList.AddRange(GetLineListFromString(data));
                        continue;
                    }
                }
                xmlReader.Read();
            }
            xmlReader.Close();
            return pointList;
        }
        #endregion

        #region 通过文本数据获得线数据
        /// <summary>
        /// Reads all lines on every layer, keeping Z when a point line has a third field. Unlike
        /// the public overload, a line takes the layer current when it is closed, so a line left
        /// open across a layer change gets the later layer.
        /// </summary>
        internal static List<DfLine> GetLineListFromString(string dataString) {
            List<DfLine> lineList = new List<DfLine>();  //返回的线要素集合

            TextReader reader = new StringReader(dataString);
            DfPoint point = new DfPoint();
            String[] pointArray = null;
            string currentLayer = String.Empty;
            int flag = 0;  //是否是一个有效的对象，如果标志flag为0，则跳过
            DfLine tempLine = new DfLine(); //临时对象，存储一个线对象,并返回

            string strLayerInfo = SkipHeadDFD(reader);
            if (strLayerInfo.Length == 0) {
                return lineList;
            }
            // Everything up to and including " M " is dropped, so "Layer M Coal" (" M " at index
            // 5) gives "Coal".
            var pos = strLayerInfo.IndexOf(" M ", StringComparison.CurrentCultureIgnoreCase);
            currentLayer = strLayerInfo.Remove(0, pos + 3);
            while (reader.Peek() >= 0) {
                strLayerInfo = reader.ReadLine();

                //更换层
                pos = strLayerInfo.IndexOf(" M ", StringComparison.CurrentCultureIgnoreCase);
                // A layer line is any line with " M " after its first character. This test comes
                // before the Pline test, so a Pline header whose name contains " M " is also taken
                // as a layer change.
                if (pos > 0) {
                    currentLayer = strLayerInfo.Remove(0, pos + 3);
                    continue;
                }

                //是一个线的开始
                else if (strLayerInfo.StartsWith("Pline")) {
                    if (flag == 1) {
                        tempLine.Layer = currentLayer;
                        lineList.Add(tempLine);
                    }
                    tempLine = new DfLine();
                    // "Pline" and "Pline." both give an empty name; "Pline.F12" gives "F12".
                    if (strLayerInfo.Length > 6) {
                        tempLine.Name = strLayerInfo.Substring(6, strLayerInfo.Length - 6);
                    }
                    else {
                        tempLine.Name = String.Empty;
                    }
                    flag = 1;
                    continue;
                }

                //是一个线的结束，返回线
                if ((flag == 1) && (strLayerInfo.Length == 0)) {
                    flag = 0;
                    tempLine.Layer = currentLayer;
                    lineList.Add(tempLine);
                    continue;
                }

                //从字符串创建DfPoint对象数组成员
                if (flag == 1) {
                    pointArray = strLayerInfo.Split(',');
                    // A non-blank one-field line, such as the "C" close marker written by
                    // DfLine.ToString, is skipped and the line stays open. A line of only spaces
                    // goes on to the next test and closes the line.
                    if (pointArray.Length < 2 && strLayerInfo.Trim().Length > 0) {  //  只有一个数据时 继续循环读取数据
                        continue;
                    }
                    if (pointArray.Length < 2) {
                        flag = 0;
                        tempLine.Layer = currentLayer;
                        lineList.Add(tempLine);
                        continue;
                    }
                    // Two fields make a 2D point; three or more take Z from the third field and
                    // ignore the rest.
                    if (pointArray.Length == 2) {
                        tempLine.Points.Add(new DfPoint(Convert.ToDouble(pointArray[0], CultureInfo.InvariantCulture), Convert.ToDouble(pointArray[1], CultureInfo.InvariantCulture)));
                    }
                    else {
                        tempLine.Points.Add(new DfPoint(Convert.ToDouble(pointArray[0], CultureInfo.InvariantCulture), Convert.ToDouble(pointArray[1], CultureInfo.InvariantCulture), Convert.ToDouble(pointArray[2], CultureInfo.InvariantCulture)));
                    }

                }
            }
            reader.Close();
            // A line left open at the end of the text is added with the last layer seen.
            if (flag == 1 && tempLine != null) {
                flag = 0;
                tempLine.Layer = currentLayer;
                lineList.Add(tempLine);
            }

            return lineList;

        }
        #endregion
        #region 工具方法
        /// <summary>
        /// Skips nested New/EndNew blocks, which are counted by depth. It returns the first line at
        /// depth 0 whose " M " occurs after index 0, or an empty string when there is none. Lines
        /// that come before it, such as "W " headers, are consumed.
        /// </summary>
        private static string SkipHeadDFD(TextReader dfdReader) {
            var tempString = string.Empty;
            int iInner = 0; //嵌套层数
            while (dfdReader.Peek() >= 0) {
                //跳过W头块
                tempString = dfdReader.ReadLine();
                // "New " and "EndNew" change the depth and are never returned; for "New A", "Layer
                // M X", "EndNew", "Layer M Y" the result is "Layer M Y". An "EndNew" with no "New"
                // before it makes the depth negative, and every later line is then skipped.
                if (tempString.StartsWith("New ")) {
                    iInner++;
                }
                else if (tempString.StartsWith("EndNew")) {
                    iInner--;
                }
                else {
                    if (iInner != 0) {
                        continue;
                    }
                    if (tempString.IndexOf(" M ") > 0) {
                        break;
                    }
                }
            }
            // When the text ends inside a block, or no line qualifies, the last line read fails
            // this test and the empty string is returned.
            return iInner == 0 && tempString.IndexOf(" M ") > 0 ? tempString : string.Empty;
        }
        #endregion
    }
}
