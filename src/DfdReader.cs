/*
 * Reads a text drawing file by line prefixes after detecting its character encoding with
 * UtfUnknown's CharsetDetector. A "Layer M " line sets the current layer, a "Pline" line opens a
 * polyline whose "x,y" lines follow, and a "3dPoint " line holds one point. "New " to "EndNew"
 * blocks and "HowToViewPoint"/"HowToViewCurve" sections come before the data. Each public reader
 * opens the file again from FileName, and several hand the parsing of whole strings to DfFormat.
 * The private helpers SkipSymbolsDFD, readHeadDFD and skipStylesDFD move a reader to section
 * boundaries, and ReplaceStyles chains them to rewrite the style part of another file in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UtfUnknown;

namespace DfdIO
{
    /// <summary>
    /// FileName is the only state. Each file-reading method opens and closes its own reader, but
    /// the layer-and-child overload of GetDfdLinesByLayer can rewrite FileName, and that change
    /// stays for later calls.
    /// </summary>
    public class DfdReader
    {
        /// <summary>
        /// DFD文件路径
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DfdReader()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fileName">DFD文件路径</param>
        public DfdReader(string fileName)
        {
            // The path is not checked here. Some readers return null for a missing file, while
            // others let the StreamReader constructor throw.
            FileName = fileName;
        }

        /// <summary>
        /// 解密文件
        /// </summary>
        /// <returns></returns>
        public DfdReader DecodeFile()
        {
            // Returns this so a decode can be chained with a read, as in new
            // DfdReader(path).DecodeFile().FindLayers().
            CsharpFileUtility.DecodeOverrideFile(FileName);
            return this;
        }

        /// <summary>
        /// 加密文件
        /// </summary>
        /// <returns></returns>
        public DfdReader EncodeFile()
        {
            CsharpFileUtility.EncodeFile(FileName);
            return this;
        }

        /// <summary>
        /// 获取图层的线要素集合【已优化性能】
        /// </summary>
        /// <param name="lineLayer">图层名</param>
        /// <param name="fuzzyQuery">查询条件：0精确查找  1模糊查找</param>
        /// <param name="isBorder">是否边界线</param>
        /// <returns></returns>
        public List<DfLine> GetDfdLinesByLayer(string lineLayer, int fuzzyQuery, bool isBorder = false)
        {
            // The encoding is detected from the file's bytes before opening, and the whole text is
            // read into memory at once. Filtering by layer, match mode and border flag is left to
            // DfFormat.
            var charsetDetector = CharsetDetector.DetectFromFile(FileName);
            var linesLayer = new List<DfLine>();
            string strDfData;

            using (var sr = new StreamReader(FileName, charsetDetector.Detected.Encoding))
            {
                strDfData = sr.ReadToEnd();
            }

            linesLayer = DfFormat.GetLineListFromString(strDfData, lineLayer, fuzzyQuery, isBorder);

            return linesLayer;
        }

        /// <summary>
        /// 获取图层的线要素集合
        /// </summary>
        /// <param name="lineLayer">要查询的图层</param>
        /// <param name="withChild">如果是true:如果当前图层下含有子图层，也会将子图层的要素读到</param>
        /// <returns></returns>
        public List<DfLine> GetDfdLinesByLayer(string lineLayer, bool withChild = false)
        {
            // The lower-case spelling of this path part is replaced by the mixed-case one and
            // stored back into FileName, so later calls on this instance use the rewritten path.
            if (FileName.Contains("interpret_drillwelllayered"))
            {
                FileName = FileName.Replace("interpret_drillwelllayered", "InterpretDrillWellLayered");
            }
            // Returns null, not an empty list, for a missing file, so callers have to tell the two
            // results apart.
            if (!File.Exists(FileName))
            {
                return null;
            }

            List<DfLine> ldfReturn = new List<DfLine>();
            List<DfPoint> ldfp = new List<DfPoint>();
            var charsetDetector = CharsetDetector.DetectFromFile(FileName);
            using (var sr = new StreamReader(FileName, charsetDetector.Detected.Encoding))
            {
                string s = string.Empty;
                string strLyr = string.Empty;
                DfPoint dfp = new DfPoint();
                string[] xyz = null;
                int nflag = 0;              //1表示正在读取Pline的坐标数据，0表示不在Pline数据中
                DfLine ldf = new DfLine();
                // strLyr carries the last "Layer M " value across lines, so each following record
                // belongs to that layer until the next header. Lines before any header see an
                // empty layer.
                while (sr.Peek() >= 0)
                {
                    s = sr.ReadLine();
                    if (s.StartsWith("Layer M "))
                    {
                        // Drops the 8-character "Layer M " prefix, so "Layer M F1" gives the layer
                        // "F1".
                        strLyr = s.Substring(8, s.Length - 8);
                    }

                    #region 图层判断

                    // An empty lineLayer accepts every layer. Without withChild the layer must
                    // match exactly. With it a prefix match is used, so "F1" also accepts "F1-2"
                    // and "F10". Lines of other layers are skipped before the polyline state is
                    // looked at, so nflag and the open line stay as they were.
                    if (!withChild)
                    {
                        if (lineLayer.Length > 0 && strLyr != lineLayer)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (lineLayer.Length > 0 && !strLyr.StartsWith(lineLayer))
                        {
                            continue;
                        }
                    }

                    #endregion 图层判断

                    if (s.StartsWith("Pline", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A Pline header right after the vertices ends the open polyline.
                        if (nflag == 1)
                        {
                            ldfReturn.Add(ldf);
                        }
                        ldf = new DfLine();
                        ldf.Layer = strLyr;
                        // A bare "Pline" gets an empty name. Otherwise the text after the
                        // 6-character "Pline " prefix becomes the name, so "Pline P7" gives "P7".
                        if (s.Length < 6)
                        {
                            ldf.Name = string.Empty;
                        }
                        else
                        {
                            ldf.Name = s.Substring(6, s.Length - 6);
                        }

                        nflag = 1;
                    }
                    else if (nflag == 1 && s.Length == 0)
                    {
                        // An empty line ends the open polyline, and continue skips the rest of the
                        // loop body.
                        nflag = 0;
                        ldfReturn.Add(ldf);
                        continue;
                    }
                    else if (nflag == 1)
                    {
                        xyz = s.Split(',');
                        // A line without a comma, such as the "C" of a closed line or a line type,
                        // closes the current polyline; reading goes on with the next one.
                        if (xyz.Length < 2)
                        {
                            nflag = 0;
                            ldfReturn.Add(ldf);
                        }
                        else
                        {
                            // Only the first two comma fields are read, and any further field is
                            // ignored. The invariant culture makes "12.5" parse the same on every
                            // locale. A non-numeric field throws FormatException and ends the
                            // whole read.
                            ldf.Points.Add(new DfPoint(Convert.ToDouble(xyz[0], CultureInfo.InvariantCulture), Convert.ToDouble(xyz[1], CultureInfo.InvariantCulture)));
                        }
                    }
                }
            }
            // A polyline whose vertices run to the last line, with no blank, "Pline" or comma-less
            // line after them, is not added to the result.
            return ldfReturn;
        }

        /// <summary>
        /// 查找所有图层
        /// </summary>
        /// <returns></returns>
        public List<string> FindLayers()
        {
            // Returns null for a missing file, as the layer-filtered line reader does.
            if (!File.Exists(FileName))
            {
                return null;
            }

            List<String> layers = new List<string>();
            var charsetDetector = CharsetDetector.DetectFromFile(FileName);
            using (var sr = new StreamReader(FileName, charsetDetector.Detected.Encoding))
            {
                string s = string.Empty;
                while (sr.Peek() >= 0)
                {
                    s = sr.ReadLine();
                    // 过滤定制符，误将该部分找为图层部分
                    if (s.StartsWith("New "))
                    {
                        // The inner loop reads on to the first "EndNew" line. If no closing line
                        // follows, it consumes the rest of the file.
                        while (sr.Peek() >= 0)
                        {
                            s = sr.ReadLine();
                            if (s.StartsWith("EndNew"))
                            {
                                break;
                            }
                        }
                    }
                    else if (s.StartsWith("Layer M "))
                    {
                        string sLayer = s.Substring(8, s.Length - 8);
                        // List.Contains compares ordinally and case-sensitively, so "F1" and "f1"
                        // are kept as two layers.
                        if (!layers.Contains(sLayer))
                        {
                            layers.Add(sLayer);
                        }
                    }
                }
            }
            // The parameterless Sort uses the current culture's string comparison, so the order
            // can differ between machines.
            layers.Sort();
            return layers;
        }

        /// <summary>
        /// 获取层类型和展点样式
        /// </summary>
        /// <returns></returns>
        public string GetLayerStyles()
        {
            var sb = new StringBuilder();
            var charsetDetector = CharsetDetector.DetectFromFile(FileName);
            using (var sr = new StreamReader(FileName, charsetDetector.Detected.Encoding))
            {
                long position = 0;
                // Starts from the line that stopped SkipSymbolsDFD. The loop tests that line
                // before it reads any new one.
                var s = SkipSymbolsDFD(sr, out position);

                // A do-while is used so the line already held is examined before Peek is checked,
                // even when it was the last line of the file.
                do
                {
                    if (s.StartsWith("State "))
                    {
                        break;
                    }
                    if (s.StartsWith("HowToViewPoint") || s.StartsWith("HowToViewCurve"))
                    {
                        // Each style section is buffered on its own and appended to sb only when
                        // it reaches its "Layer HowToView..." closing line. A section cut short by
                        // end of file is dropped as well.
                        var b = new StringBuilder();
                        b.AppendLine(s);

                        while (sr.Peek() >= 0)
                        {
                            s = sr.ReadLine();
                            b.AppendLine(s);
                            //如果样式结束，则保存，并跳出内循环
                            if (s.StartsWith("Layer HowToViewCurve") || s.StartsWith("Layer HowToViewPoint"))
                            {
                                sb.Append(b.ToString());
                                break;
                            }
                            //如果中断则直接跳出内循环，不保存
                            if (s.StartsWith("HowToViewPoint") || s.StartsWith("HowToViewCurve"))
                            {
                                break;
                            }
                        }
                    }
                    //如果再次出现HowToView则需要跳出循环，不再继续，因为基本的层面样式已经读到了
                    if (s.StartsWith("HowToViewPoint") || s.StartsWith("HowToViewCurve"))
                    {
                        break;
                    }
                    // After a completed section, s holds its closing line, which passes the break
                    // test above, so reading goes on toward the next section.
                    s = sr.ReadLine();
                } while (sr.Peek() >= 0);
            }

            // A fixed trailer is always appended: a "HowToViewCurve" line, an empty line and a
            // "HowToViewPoint" line. So even a file without styles yields those three lines.
            sb.AppendLine("HowToViewCurve\r\n\r\nHowToViewPoint");
            return sb.ToString();
        }

        /// <summary>
        /// 获取线集合
        /// </summary>
        /// <param name="dataString">DFD数据字符串</param>
        /// <returns></returns>
        public List<DfLine> GetLineListFromDmlString(string dataString)
        {
            return DfFormat.GetLineListFromDmlString(dataString);
        }

        /// <summary>
        /// 获取线集合
        /// </summary>
        /// <param name="dataString">DFD数据字符串</param>
        /// <returns></returns>
        public List<DfLine> GetLineListFromString(string dataString)
        {
            // Passes default, which is null for string, so the layer names parsed from the text
            // are kept.
            return GetLineListFromString(dataString, default);
        }
        /// <summary>
        /// 获取线集合
        /// </summary>
        /// <param name="dataString">DFD数据字符串</param>
        /// <param name="asLayerName">作为指定图层名称</param>
        /// <returns></returns>
        public List<DfLine> GetLineListFromString(string dataString, string asLayerName = default)
        {
            List<DfLine> lines = DfFormat.GetLineListFromString(dataString);
            // Only a non-empty asLayerName takes effect. Every parsed line then gets it, so lines
            // read as "A" and "B" both become the given name.
            if (!string.IsNullOrEmpty(asLayerName))
            {
                foreach (var line in lines)
                {
                    line.Layer = asLayerName;
                }
            }

            return lines;
        }

        /// <summary>
        /// 获取定制符列表
        /// </summary>
        /// <returns></returns>
        public List<DFMark> GetMarkListFromFileData()
        {
            List<DFMark> markList = new List<DFMark>();
            // The file is decoded in place and read whole, and EncodeFile runs right after the
            // reader is closed. An exception between the two calls leaves EncodeFile unrun.
            CsharpFileUtility.DecodeOverrideFile(FileName);
            var charsetDetector = CharsetDetector.DetectFromFile(FileName);
            var dfdReader = new StreamReader(FileName, charsetDetector.Detected.Encoding);
            // Doubled carriage returns "\r\r\n" are collapsed to "\r\n". Otherwise ReadLine would
            // end a line at the first "\r" and return an extra empty line.
            var markStringReader = new StringReader(dfdReader.ReadToEnd().Replace("\r\r\n", "\r\n"));
            dfdReader.Close();
            CsharpFileUtility.EncodeFile(FileName);
            string line = string.Empty;
            while (markStringReader.Peek() >= 0)
            {
                line = markStringReader.ReadLine().ToString();
                if (line.StartsWith("New "))
                {
                    DFMark mark = new DFMark();
                    // The name is the text after the 4-character "New " prefix. The block's lines
                    // up to "EndNew" are joined, each followed by Environment.NewLine, including
                    // the last one, and the "EndNew" line itself is left out.
                    mark.Name = line.Substring(4, line.Length - 4);
                    StringBuilder sbMarkContent = new StringBuilder();
                    while (markStringReader.Peek() >= 0)
                    {
                        line = markStringReader.ReadLine().ToString();
                        if (line.StartsWith("EndNew"))
                        {
                            break;
                        }
                        sbMarkContent.Append(line);
                        sbMarkContent.Append(Environment.NewLine);
                    }
                    mark.Content = sbMarkContent.ToString();
                    markList.Add(mark);
                }
                else if (line.StartsWith("Layer M ") || line.StartsWith("HowToViewCurve") || line.StartsWith("HowToViewPoint") || line.StartsWith("Class "))
                {
                    // Marks are looked for only before the first layer, Class or style line. The
                    // first such line stops the scan.
                    break;
                }
            }
            markStringReader.Close();
            return markList;
        }

        /// <summary>
        /// 获取图层中的元素【已经优化点】
        /// </summary>
        /// <param name="layers">模型文件中所有图层</param>
        /// <returns></returns>
        public List<DfElement> GetOneLayerElement(List<string> layers)
        {
            List<DfElement> elements = new List<DfElement>();
            var charsetDetector = CharsetDetector.DetectFromFile(FileName);
            using (var sr = new StreamReader(FileName, charsetDetector.Detected.Encoding))
            {
                long position = 0;
                string s = string.Empty;

                DfPoint dfp = new DfPoint();
                string[] xyz = null, strNZ = null;

                // SkipSymbolsDFD consumes its stopping line, so the first layer comes from it. The
                // slice is taken whatever that line is, so for a "Class ..." line s holds its text
                // from the ninth character on.
                string line = SkipSymbolsDFD(sr, out position);
                if (line.Length > 8)
                {
                    s = line.Substring(8, line.Length - 8);
                }

                // bFind true means the current layer already has an element, so later records of
                // that layer are skipped until the next header. As a result each layer gets at
                // most one element: its first point or polyline.
                bool bFind = false;
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    if (line.StartsWith("Layer M "))
                    {
                        s = line.Substring(8, line.Length - 8);
                        bFind = FindLayerElement(elements, s);
                        continue;
                    }

                    // Records are taken only for layers named in the layers argument, and IndexOf
                    // is an exact, case-sensitive match.
                    if (bFind || layers.IndexOf(s) < 0)
                    {
                        continue;
                    }

                    if (line.StartsWith("3dPoint ", StringComparison.CurrentCultureIgnoreCase))
                    {
                        dfp = new DfPoint();
                        // For "3dPoint 10,20,5 a P1" this gives X 10, Y 20, Z 5 and the name "P1".
                        // The second space field is not used. An empty Z field leaves Z at its
                        // default. A record with fewer than three comma fields or three space
                        // fields throws IndexOutOfRangeException.
                        xyz = line.Substring(8, line.Length - 8).Split(',');
                        strNZ = xyz[2].Split(' ');
                        dfp.X = Convert.ToDouble(xyz[0], CultureInfo.InvariantCulture);
                        dfp.Y = Convert.ToDouble(xyz[1], CultureInfo.InvariantCulture);
                        if (!string.IsNullOrWhiteSpace(strNZ[0]))
                        {
                            dfp.Z = Convert.ToDouble(strNZ[0], CultureInfo.InvariantCulture);
                        }

                        dfp.Name = strNZ[2];
                        dfp.Layer = s;
                        elements.Add(dfp);
                        bFind = true;
                        continue;
                    }
                    else if (line.StartsWith("Pline", StringComparison.CurrentCultureIgnoreCase))
                    {
                        DfLine df = new DfLine();
                        df.Layer = s;
                        // The StartsWith test guarantees a length of at least 5. Exactly 5 means
                        // no name; otherwise the name starts after "Pline ".
                        if (line.Length == 5)
                        {
                            df.Name = string.Empty;
                        }
                        else
                        {
                            df.Name = line.Substring(6, line.Length - 6);
                        }

                        while (sr.Peek() >= 0)
                        {
                            line = sr.ReadLine();
                            // "W " lines inside a polyline are skipped. A repeated header for the
                            // same layer keeps the polyline open, while a different layer adds the
                            // polyline and becomes the current layer.
                            if (line.StartsWith("W "))
                            {
                                continue;
                            }
                            else if (line.StartsWith("Layer M "))
                            {
                                string sL = line.Substring(8, line.Length - 8);
                                if (s == sL)
                                {
                                    continue;
                                }
                                else
                                {
                                    elements.Add(df);
                                    s = sL;
                                    // The new layer's header has been consumed here, so the outer
                                    // loop carries on with that layer already set and its bFind
                                    // already checked.
                                    bFind = FindLayerElement(elements, s);
                                    break;
                                }
                            }
                            xyz = line.Split(',');
                            // A comma-less line ends the polyline and marks the layer as filled.
                            // As in the other reader, only the first two comma fields are read as
                            // X and Y.
                            if (xyz.Length < 2)
                            {
                                elements.Add(df);
                                bFind = true;
                                break;
                            }
                            else
                            {
                                DfPoint p = new DfPoint(Convert.ToDouble(xyz[0], CultureInfo.InvariantCulture), Convert.ToDouble(xyz[1], CultureInfo.InvariantCulture));
                                df.Points.Add(p);
                            }
                        }
                    }
                }
            }

            // A polyline still being read when the file ends is not added.
            return elements;
        }

        /// <summary>
        /// 根据点名查找三维点数据
        /// </summary>
        /// <param name="pointName">三维点名</param>
        /// <returns></returns>
        public DfPoint GetPointByName(string pointName)
        {
            // Fields are set only on a match, so without a match the caller gets this empty
            // instance.
            DfPoint dFPoint = new DfPoint();

            var charsetDetector = CharsetDetector.DetectFromFile(FileName);
            using (var sr = new StreamReader(FileName, charsetDetector.Detected.Encoding))
            {
                string line = string.Empty;
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    // The name is the last space-separated field of the record, compared whole. If
                    // nothing matches an empty DfPoint is returned instead of null.
                    if (line.StartsWith("3dPoint") && line.Split(' ').Last() == pointName)
                    {
                        string[] s = line.Split(',');
                        dFPoint.Name = pointName;
                        // For "3dPoint 10,20,5 a P1", s[0] is "3dPoint 10", and Substring(7)
                        // leaves " 10". double.Parse accepts the leading space by default. s[2] is
                        // "5 a P1", whose first space field "5" is Z.
                        dFPoint.X = double.Parse(s[0].Substring(7, s[0].Length - 7), CultureInfo.InvariantCulture);
                        dFPoint.Y = double.Parse(s[1], CultureInfo.InvariantCulture);
                        dFPoint.Z = double.Parse(s[2].Split(' ')[0], CultureInfo.InvariantCulture);
                        // The first matching line wins, and any later line with the same name is
                        // not read.
                        break;
                    }
                }
            }
            return dFPoint;
        }
        /// <summary>
        /// 获取三维点集合
        /// </summary>
        /// <param name="dataString">DFD数据字符串</param>
        /// <returns></returns>
        public List<DfPoint> GetPointListFromString(string dataString)
        {
            return DfFormat.GetPointListFromString(dataString);
        }

        /// <summary>
        /// 替换图层样式
        /// </summary>
        /// <param name="fileDes"></param>
        /// <param name="symbolData"></param>
        /// <param name="styleData"></param>
        /// <returns></returns>
        public bool ReplaceStyles(string fileDes, string symbolData, string styleData)
        {
            string head = string.Empty;
            // mark stays empty, so the rewritten file has an empty line between the style text and
            // the tail.
            string left = string.Empty, mark = string.Empty;
            long position = 0;

            var encoding = DfdWriter.parseEncoding(fileDes);
            using (var srDes = new StreamReader(fileDes, encoding))
            {
                // The header and the remaining tail are read in two separate passes over fileDes,
                // each with its own reader, because both helpers consume lines from the start of
                // the stream. The encoding is detected from fileDes, and the same encoding is used
                // to read and to rewrite fileDes.
                head = readHeadDFD(srDes, out position);
            }
            using (var srDes = new StreamReader(fileDes, encoding))
            {
                // The line that ended the styles is already consumed, so it leads the tail.
                left = skipStylesDFD(srDes) + Environment.NewLine;

                left += srDes.ReadToEnd();
            }
            // The file is rebuilt as header, the given symbol text, the given style text, an empty
            // line and the tail, joined by Environment.NewLine. Everything between the header and
            // the tail, that is the old symbol blocks and styles, is dropped.
            File.WriteAllText(fileDes, $"{head}{Environment.NewLine}{symbolData}{Environment.NewLine}{styleData}{Environment.NewLine}{mark}{Environment.NewLine}{left}", encoding);

            // Always returns true, and any failure comes out as an exception.
            return true;
        }

        /// <summary>
        /// 模糊查询图层
        /// </summary>
        /// <param name="layerName">父图层名</param>
        /// <returns>图层List</returns>
        public List<string> SearchLayers(string layerName)
        {
            string sData = string.Empty;
            try
            {
                // Any read failure returns null.
                using (StreamReader sr = new StreamReader(FileName, DfdWriter.parseEncoding(FileName)))
                {
                    sData = sr.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return null;
            }

            // The whole text is handed to DfFormat, which does the layer matching.
            return DfFormat.SearchChildLayers(sData, layerName);
        }

        private static string SkipSymbolsDFD(StreamReader dfdReader, out long position)
        {
            string s = string.Empty;
            // pos starts at -2 and adds the previous line's byte count plus 2 for a CR LF pair, so
            // after each read it is the byte offset of that line when lines end in CR LF. For "AB"
            // then "C" it is 0 before "AB" and 4 before "C".
            long pos = -2;
            int count = 0;
            while (dfdReader.Peek() >= 0)
            {
                pos += dfdReader.CurrentEncoding.GetByteCount(s) + 2;
                s = dfdReader.ReadLine();
                // count tracks the nesting of "New " and "EndNew" lines, so no line inside a block
                // ends the scan. The block's own bracket lines are never tested against the stop
                // rules.
                if (s.StartsWith("New "))
                {
                    count++;
                }
                else if (s.StartsWith("EndNew"))
                {
                    count--;
                }
                else
                {
                    if (count != 0)
                    {
                        continue;
                    }

                    // Outside blocks, the scan stops on a line that contains " M " after its first
                    // character, such as "Layer M A", or that starts with Class or a HowToView
                    // keyword, ignoring case.
                    if (s.IndexOf(" M ") > 0 || s.StartsWith("Class ", StringComparison.CurrentCultureIgnoreCase) || s.StartsWith("HowToViewCurve", StringComparison.CurrentCultureIgnoreCase) || s.StartsWith("HowToViewPoint", StringComparison.CurrentCultureIgnoreCase))
                    {
                        break;
                    }
                }
            }

            // If no line matches, s is the last line read, or empty for an empty file.
            position = pos;

            return s;
        }

        private bool FindLayerElement(List<DfElement> elements, string layerName)
        {
            // Matches only points and lines whose Layer equals the name exactly. Any other element
            // type returns false.
            var ele = elements.Find(p =>
            {
                if (p is DfPoint)
                {
                    return ((DfPoint)p).Layer.Equals(layerName);
                }
                else if (p is DfLine)
                {
                    return ((DfLine)p).Layer.Equals(layerName);
                }
                return false;
            });
            // default for a reference type is null, so this tests whether an element was found.
            return ele != default;
        }

        /// <summary>
        /// Collects the leading lines of the file up to the first line that starts with one of the
        /// listed section or record keywords. The stopping line itself is not included.
        /// </summary>
        private string readHeadDFD(StreamReader dfdReader, out long position)
        {
            var sb = new StringBuilder();
            string s = string.Empty;
            long pos = -2;
            while (dfdReader.Peek() >= 0)
            {
                pos += dfdReader.CurrentEncoding.GetByteCount(s);
                s = dfdReader.ReadLine();
                // The tests ignore case, so "LAYER " or "pline" also end the header.
                if (s.StartsWith("New ", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("Class ", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("Layer ", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("HowToViewPoint", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("HowToViewCurve", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("State ", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("Color ", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("Pline", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("3dPoint ", StringComparison.CurrentCultureIgnoreCase)
                    || s.StartsWith("FONT ", StringComparison.CurrentCultureIgnoreCase))
                {
                    break;
                }

                // AppendLine adds Environment.NewLine after each header line.
                sb.AppendLine(s);
            }
            position = pos;
            return sb.ToString();
        }

        /// <summary>
        /// Advances the reader past the symbol blocks, the "Class Layer" run and the HowToView
        /// style sections that end with their closing line or, when unnamed, with a blank line.
        /// The line it returns has already been consumed.
        /// </summary>
        private string skipStylesDFD(StreamReader sr)
        {
            long position = 0;
            // Begins with the line that stopped SkipSymbolsDFD, which has already left the reader.
            var s = SkipSymbolsDFD(sr, out position);
            do
            {
                if (string.IsNullOrEmpty(s))
                {
                    // Blank lines are stepped over. At end of file ReadLine returns null, which
                    // IsNullOrEmpty also accepts, and Peek then ends the loop.
                    s = sr.ReadLine();
                    continue;
                }
                else if (s.StartsWith("Class Layer"))
                {
                    // The line right after "Class Layer" is consumed without a test. "Layer "
                    // lines are then read up to the first other line, and that line is dropped too
                    // by the ReadLine that follows the loop.
                    s = sr.ReadLine();
                    while (sr.Peek() >= 0)
                    {
                        s = sr.ReadLine();
                        if (!s.StartsWith("Layer "))
                        {
                            break;
                        }
                    }
                    s = sr.ReadLine();
                    continue;
                }
                else if (s.StartsWith("State "))
                {
                    // A "State " line ends the styles and is returned as the first line of the
                    // tail.
                    break;
                }
                else if (s.StartsWith("HowToViewPoint") || s.StartsWith("HowToViewCurve"))
                {
                    while (sr.Peek() >= 0)
                    {
                        s = sr.ReadLine();
                        //如果样式结束（结束行或空行），则跳出内循环
                        if (string.IsNullOrEmpty(s) || s.StartsWith("Layer HowToViewCurve") || s.StartsWith("Layer HowToViewPoint"))
                        {
                            break;
                        }
                        //如果中断则直接跳出内循环
                        if (s.StartsWith("HowToViewPoint") || s.StartsWith("HowToViewCurve"))
                        {
                            break;
                        }
                    }
                    //样式正常结束，则继续跳过下一个样式
                    if (string.IsNullOrEmpty(s) || s.StartsWith("Layer HowToViewCurve") || s.StartsWith("Layer HowToViewPoint"))
                    {
                        // After a section that ended normally, the next line is read and tested by
                        // the loop. A section interrupted by a new HowToView line falls to the
                        // check below instead.
                        s = sr.ReadLine();
                        continue;
                    }
                }
                //如果再次出现HowToView则需要跳出循环，不再继续，因为基本的层面样式已经读到了
                if (s.StartsWith("HowToViewPoint") || s.StartsWith("HowToViewCurve"))
                {
                    break;
                }
                // This unconditional break means that any branch which does not continue leaves
                // after a single pass. Only the empty-line, "Class Layer" and ended style branches
                // loop again.
                break;
            } while (sr.Peek() >= 0);

            // The returned line is already consumed, so ReplaceStyles puts it in front of the rest
            // of the stream.
            return s;
        }
    }
}
