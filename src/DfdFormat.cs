/*
 * Converts delimited column data to DFD text and parses DFD text into line and point objects. The
 * DataToDfdString overloads map a format enum onto column positions, with -1 for absent columns.
 * They then either hand points to DfFormat.ToDfdPoint or write 'Layer M', 'Pline.' and coordinate
 * lines themselves. GetLineList and GetPointList first call SkipHeadDFD to get past symbol
 * definitions to the first layer header, then scan the rest line by line. The FromData methods
 * chain both steps, so data rows become DFD text that is then parsed back.
 */
using GeoSigmaDrawLib;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DfdIO
{
    public class DfdFormat : IDFFormat
    {
        /// <summary>
        /// Names and coordinates are columns 0, 1 and 2 in every layout; NameXYZ adds a height at
        /// 3, NameXYZL also a code at 4, and NameXYZLL also a label at 5.
        /// </summary>
        public string DataToDfdString(string dataBlock, PointDataFormat dataFormat = PointDataFormat.NameXY)
        {
            int iNameIndex = 0;
            int iXIndex = 1;
            int iYIndex = 2;
            int iHIndex = -1;
            int iCodeIndex = -1;
            int iLabelIndex = -1;

            switch (dataFormat)
            {
                case PointDataFormat.NameXYZ:
                    iHIndex = 3;
                    break;
                case PointDataFormat.NameXYZL:
                    iHIndex = 3;
                    iCodeIndex = 4;
                    break;
                case PointDataFormat.NameXYZLL:
                    iHIndex = 3;
                    iCodeIndex = 4;
                    iLabelIndex = 5;
                    break;
            }

            return DfFormat.ToDfdPoint(dataBlock, iNameIndex, iXIndex, iYIndex, iHIndex, iCodeIndex, iLabelIndex);
        }

        /// <summary>
        /// Each change of name between consecutive rows starts a new 'Pline.' block, preceded by a
        /// blank line. For rows 'A,1,2', 'A,3,4', 'B,5,6' with the default layer, the output is
        /// 'Layer M 0', blank, 'Pline.A', '1,2', '3,4', blank, 'Pline.B', '5,6'.
        /// </summary>
        public string DataToDfdString(string dataBlock, char[] sps,
                string lineLayer = "0", LineDataFormat dataFormat = LineDataFormat.NameXY)
        {
            StringBuilder sb = new StringBuilder();

            int iNameIndex = 0;
            int iXIndex = 1;
            int iYIndex = 2;
            int iHIndex = -1;
            int iCodeIndex = -1;
            int iLabelIndex = -1;

            // XYName and XYZName put the coordinates first and the name last; the name-first
            // layouts keep the defaults above.
            switch (dataFormat)
            {
                case LineDataFormat.NameXYZ:
                    iHIndex = 3;
                    break;
                case LineDataFormat.XYName:
                    iXIndex = 0;
                    iYIndex = 1;
                    iNameIndex = 2;
                    break;
                case LineDataFormat.XYZName:
                    iXIndex = 0;
                    iYIndex = 1;
                    iHIndex = 2;
                    iNameIndex = 3;
                    break;
            }

            string content;
            StringReader sr = new StringReader(dataBlock);

            // Only the first line is inspected: a leading '!' header is skipped through its '@'
            // line, and otherwise the reader is recreated so that the first line is read again as
            // data.
            while (sr.Peek() > 0)
            {
                content = sr.ReadLine();
                if (content.StartsWith("!"))
                {//带有线型，需要跳过标识不提取
                    while (sr.Peek() > 0)
                    {
                        content = sr.ReadLine();
                        if (content.Equals("@"))
                        {
                            break;
                        }
                    }
                }
                else
                {//不带有线型
                    sr.Close();
                    sr = new StringReader(dataBlock);
                }
                break;
            }

            string[] values;

            string curLayer = lineLayer;
            string curName = string.Empty;

            // With no label column, the whole block goes to one layer, written once at the top.
            if (iLabelIndex < 0)
            {
                sb.AppendLine("Layer M " + lineLayer);
            }

            // The separators form a regex character class with '+', so a run of mixed separators
            // splits only once: with ',' and ' ', 'A, 1,2' gives 'A', '1', '2'. Trimming first
            // stops leading or trailing separators from making empty fields.
            string szSp = "[";
            for (int i = 0; i < sps.Length; i++)
            {
                szSp += sps[i];
            }
            szSp += "]+";
            while (sr.Peek() > 0)
            {
                content = sr.ReadLine();
                // Every row, blank ones included, needs at least as many fields as the highest
                // index in use, or the indexing below throws IndexOutOfRangeException.
                values = Regex.Split(content.Trim(), szSp, RegexOptions.IgnoreCase);

                if ((iLabelIndex >= 0 && curLayer == values[iLabelIndex] && curName != values[iNameIndex]) || (iLabelIndex < 0 && curName != values[iNameIndex]))
                {//鉴别名称和图层是否发生变化
                    sb.AppendLine();
                    curName = values[iNameIndex];
                    sb.AppendLine(string.Format("Pline.{0}", curName));
                }

                if (iLabelIndex >= 0 && curLayer != values[iLabelIndex])
                {
                    sb.AppendLine();
                    curLayer = values[iLabelIndex];
                    sb.AppendLine(string.Format("Layer M {0}", curLayer));
                    curName = values[iNameIndex];
                    sb.AppendLine(string.Format("Pline.{0}", curName));
                }

                // Coordinates are copied as text without parsing, so their number format reaches
                // the output unchanged.
                sb.Append(string.Format("{0},{1}", values[iXIndex], values[iYIndex]));
                if (iHIndex >= 0)
                {
                    sb.Append(string.Format(",{0}", values[iHIndex]));
                }
                // A label follows the height, or an empty height field when there is none, so it
                // always lands in the fourth field.
                if (iLabelIndex >= 0)
                {
                    if (iHIndex >= 0)
                    {
                        sb.Append(string.Format(",{0}", values[iLabelIndex]));
                    }
                    else
                    {
                        sb.Append(string.Format(",,{0}", values[iLabelIndex]));
                    }
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty list when SkipHeadDFD finds no layer header. After that, each 'Pline'
        /// header opens a line that ends at a blank line, at a line with fewer than two comma
        /// fields, at the next 'Pline' header or at end of input. Lines outside an open line are
        /// ignored.
        /// </summary>
        public List<DfLine> GetLineList(string dataString)
        {
            List<DfLine> lineList = new List<DfLine>();

            TextReader tr = new StringReader(dataString);
            DfPoint pt = new DfPoint();
            string[] strArray = null;
            string name = string.Empty;

            int bPline = 0;
            DfLine line = new DfLine();

            string content = SkipHeadDFD(tr);
            if (content.Length == 0)
            {
                return lineList;
            }

            // The layer name is everything after the first ' M ', matched ignoring case: 'Layer M
            // Faults' gives 'Faults'.
            int iLayerIndex = content.IndexOf(" M ", StringComparison.CurrentCultureIgnoreCase);
            name = content.Remove(0, iLayerIndex + 3);

            while (tr.Peek() >= 0)
            {
                content = tr.ReadLine();
                iLayerIndex = content.IndexOf(" M ", StringComparison.CurrentCultureIgnoreCase);
                // A layer change also applies to a line that is still open, because Layer is
                // assigned only when the line closes, from the latest layer name.
                if (iLayerIndex > 0)
                {
                    name = content.Remove(0, iLayerIndex + 3);
                }
                else if (content.StartsWith("Pline"))
                {
                    // A Pline header right after the vertices ends the open line as a blank would.
                    if (bPline == 1)
                    {
                        line.Layer = name;
                        lineList.Add(line);
                    }
                    line = new DfLine();
                    // 'Pline.F1' gives 'F1'; a header of six characters or fewer gets an empty
                    // name.
                    if (content.Length > 6)
                    {
                        line.Name = content.Substring(6, content.Length - 6);
                    }
                    else
                    {
                        line.Name = string.Empty;
                    }
                    bPline = 1;
                }
                else if (bPline == 1 && content.Length == 0)
                {//这条线的数据已经读完，开始准备下一个线的读取
                    bPline = 0;
                    line.Layer = name;
                    lineList.Add(line);
                }
                else if (bPline == 1)
                {
                    strArray = content.Split(',');
                    if (strArray.Length < 2)
                    {
                        bPline = 0;
                        line.Layer = name;
                        lineList.Add(line);
                    }
                    else
                    {
                        // Two fields give an X,Y point and three or more an X,Y,Z point. They are
                        // parsed with invariant culture, so '.' is the decimal mark; extra fields
                        // are ignored, and a non-numeric field throws FormatException.
                        if (strArray.Length == 2)
                        {
                            line.Points.Add(new DfPoint(Convert.ToDouble(strArray[0], CultureInfo.InvariantCulture), Convert.ToDouble(strArray[1], CultureInfo.InvariantCulture)));
                        }
                        else
                        {
                            line.Points.Add(new DfPoint(Convert.ToDouble(strArray[0], CultureInfo.InvariantCulture), Convert.ToDouble(strArray[1], CultureInfo.InvariantCulture), Convert.ToDouble(strArray[2], CultureInfo.InvariantCulture)));
                        }
                    }
                }
            }

            tr.Close();
            tr = null;

            // A line still open at end of input is added here, since no blank line closed it.
            if (bPline == 1 && line != null)
            {
                bPline = 0;
                line.Layer = name;
                lineList.Add(line);
            }

            return lineList;
        }

        /// <summary>
        /// Returns null rather than an empty list when no layer header is found, unlike
        /// GetLineList.
        /// </summary>
        public List<DfPoint> GetPointList(string dataString)
        {
            List<DfPoint> pointList = new List<DfPoint>();

            TextReader tr = new StringReader(dataString);
            string name;
            DfPoint pt = new DfPoint();
            string[] strArray = null;
            string[] values = null;

            string content = SkipHeadDFD(tr);
            if (content.Length <= 0)
            {
                return null;
            }

            // Skips the 8-character 'Layer M ' prefix, so the header found is expected to start
            // with it.
            name = content.Substring(8, content.Length - 8);

            while (tr.Peek() >= 0)
            {
                content = tr.ReadLine();
                // Only lines starting with 'Layer M ' or '3dPoint ', matched case-sensitively, are
                // used; all other lines are ignored.
                if (content.StartsWith("Layer M "))
                {
                    name = content.Substring(8, content.Length - 8);
                }
                else if (content.StartsWith("3dPoint "))
                {
                    // '3dPoint 100,200,5 0 W1' gives X 100 and Y 200, then Z 5 from the first
                    // space-separated field of the third comma field and the name 'W1' from its
                    // third.
                    pt = new DfPoint();
                    strArray = content.Substring(8, content.Length - 8).Split(',');
                    values = strArray[2].Split(' ');
                    pt.X = Convert.ToDouble(strArray[0], CultureInfo.InvariantCulture);
                    pt.Y = Convert.ToDouble(strArray[1], CultureInfo.InvariantCulture);
                    pt.Z = Convert.ToDouble(values[0], CultureInfo.InvariantCulture);
                    pt.Name = values[2];
                    pt.Layer = name;

                    pointList.Add(pt);
                }
            }

            tr.Close();
            tr = null;

            return pointList;
        }

        /// <summary>
        /// 从数据库字符串生成线：逗号分隔的"名称,X,Y"行，同名的连续行为一条线，图层为"0"
        /// </summary>
        public List<DfLine> GetLineListFromData(string dataString)
        {
            // Rows with the same name that are not adjacent become separate lines, since every
            // name change starts a new 'Pline.' block: names A, A, B, A give lines A, B and A.
            return GetLineList(DataToDfdString(dataString, new[] { ',' }));
        }

        /// <summary>
        /// 从数据库表生成线，列顺序同字符串
        /// </summary>
        public List<DfLine> GetLineListFromData(DataTable dataTable)
        {
            // Each cell is turned into text with its own ToString and the cells are joined by
            // commas, so a cell that contains a comma shifts every later column.
            return GetLineListFromData(string.Join(Environment.NewLine, dataTable.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray))));
        }

        /// <summary>
        /// 从数据库字符串生成点：逗号分隔的"名称,X,Y"行，图层为"0"
        /// </summary>
        public List<DfPoint> GetPointListFromData(string dataString)
        {
            // Uses the default NameXY point layout, so columns beyond the third are not read; a
            // null result from GetPointList is passed straight through.
            return GetPointList(DataToDfdString(dataString));
        }

        /// <summary>
        /// 从数据库表生成点，列顺序同字符串
        /// </summary>
        public List<DfPoint> GetPointListFromData(DataTable dataTable)
        {
            // Uses the same column positions as the NameXY layout, with no height, code or label
            // column.
            return GetPointList(DfFormat.ToDfdPoint(dataTable, 0, 1, 2, -1, -1, -1));
        }

        /// <summary>
        /// Skips symbol definitions, including nested ones, and returns the first line outside them
        /// containing " M " past position 0, or an empty string when there is none.
        /// </summary>
        private string SkipHeadDFD(TextReader dfdReader)
        {
            string content = string.Empty;

            // Counts open 'New ' blocks; while it is above zero, lines are skipped, including
            // layer headers inside symbol definitions.
            int bSymbol = 0;

            while (dfdReader.Peek() >= 0)
            {
                content = dfdReader.ReadLine();
                if (content.StartsWith("New "))
                {
                    bSymbol++;
                }
                else if (content.StartsWith("EndNew"))
                {
                    bSymbol--;
                }
                else
                {
                    if (bSymbol != 0) continue;

                    if (content.IndexOf(" M ") > 0)
                    {
                        break;
                    }
                }
            }

            // Rechecks the last line read, so input that runs out without a header, or ends inside
            // a symbol block, yields an empty string.
            return bSymbol == 0 && content.IndexOf(" M ") > 0 ? content : string.Empty;
        }
    }
}
