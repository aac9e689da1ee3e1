/*
 * Holds one drawing in memory as ordered lists of print templates, symbols, styles, layers and
 * elements, and converts it to and from a line-based keyword text format. DfdRead(file) detects
 * the file encoding and dispatches by extension either to XyzRead or to the keyword parser. The
 * keyword parser walks all lines with one shared cursor that the nested readers also advance,
 * while tracking the current layer and the last curve and point property read. ToDfdString and
 * Save write the model back in a fixed section order, emitting a "Layer M <name>" line whenever
 * the element layer changes, and the parser reads such a line back as a layer switch. The
 * remaining methods filter, rename or export elements by layer name or by coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using UtfUnknown;
using DfdIO;

namespace DfdIO.DrawModel
{
    public class Xy
    {
        /// <summary>
        /// Version given to new instances, and used by the keyword parser in place of a version
        /// argument of zero or less.
        /// </summary>
        public const Int32 DefaultVersion = 2022;

        public const Int32 XY_STYLE_DERIVED_LEGEND = 1;     //如果是导出图例文件
        /// <summary>
        /// Bit kept in dwFlags: EnableLayerSort sets or clears it, and a LAYERVIEW line in the
        /// input sets it.
        /// </summary>
        public const Int32 XY_STYLE_LAYER_SORT = 2;         //如果是层次可变

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 图形图件的头部信息
        /// </summary>

        public DrawerHeader Header { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 多个布局标识
        /// </summary>
        public List<DrawerPrintTemplate> PrintTemplates { get; set; }

        /// <summary>
        /// 图元符号的符号列表
        /// </summary>
        public List<Symbol> Symbols { get; set; }

        /// <summary>
        /// Pline点线状态的列表
        /// </summary>
        public List<DrawerProperty> Styles { get; set; }

        /// <summary>
        /// 图层列表
        /// </summary>
        public List<DrawerLayer> Layers { get; set; }

        /// <summary>
        /// 图元元素列表
        /// </summary>
        public List<DrawerElementBase> Elements { get; set; }

        /// <summary>
        /// 文件结束标记信息
        /// </summary>
        public DrawerTail Tail { get; set; }

        /// <summary>
        /// 文件版本号
        /// </summary>
        public Int32 Version { get; set; }

        /// <summary>
        /// 屏幕显示范围文本
        /// </summary>
        public RectangleF DisplayRange { get; set; } = RectangleF.Empty;

        /// <summary>
        /// 缩放比例，从文件读取
        /// </summary>
        public SizeF ScaleSize { get; set; }


        /// <summary>
        /// Holds the XY_STYLE_* bits; after construction it is changed through EnableLayerSort.
        /// </summary>
        Int32 dwFlags = 0;

        /// <summary>
        /// 获取图形文件Xy坐标范围
        /// </summary>
        /// <returns></returns>
        /// 
        public DrawerRange GetCoordinateRange()
        {
            // Returns null rather than an empty range when there are no elements, so callers must
            // check for null.
            if (Elements == null || Elements.Count == 0)
                return null;

            // The bounds start from the values a new DrawerRange holds and are widened element by
            // element, and elements whose own range is null are skipped. For example, [0,10]x[0,5]
            // and [-2,4]x[1,8] combine to [-2,10]x[0,8] when the start values lie inside them.
            DrawerRange CoordinateRanges = new DrawerRange();
            foreach (var element in Elements)
            {
                DrawerRange ranges = element.GetCoordinateRange();
                if (ranges == null)
                    continue;

                if (ranges.XMin < CoordinateRanges.XMin)
                {
                    CoordinateRanges.XMin = ranges.XMin;
                }

                if (ranges.XMax > CoordinateRanges.XMax)
                {
                    CoordinateRanges.XMax = ranges.XMax;
                }

                if (ranges.YMin < CoordinateRanges.YMin)
                {
                    CoordinateRanges.YMin = ranges.YMin;
                }

                if (ranges.YMax > CoordinateRanges.YMax)
                {
                    CoordinateRanges.YMax = ranges.YMax;
                }
            }

            return CoordinateRanges;
        }


        /// <summary>
        /// Every list starts empty and non-null, so the readers and writers below can add and
        /// enumerate without null checks. ScaleSize starts at 1 by 1, the same value the parser
        /// falls back to for near-zero scales.
        /// </summary>
        public Xy()
        {
            PrintTemplates = new List<DrawerPrintTemplate>();
            Symbols = new List<Symbol>();
            Styles = new List<DrawerProperty>();
            Layers = new List<DrawerLayer>();
            Elements = new List<DrawerElementBase>();
            Version = DefaultVersion;
            dwFlags = 0;
            ScaleSize = new SizeF(1f, 1f);
        }


        /// <summary>
        /// Add Element
        /// </summary>
        /// <param name="elementBases"></param>
        public void AddElements(List<DrawerElementBase> elementBases)
        {
            // Appends in the given order. Each element keeps its own LayerName, and ToDfdString
            // groups output by that name.
            Elements.AddRange(elementBases);
        }

        /// <summary>
        /// 删除指定图层名所有数据  
        /// </summary>
        /// <param name="layerNames"></param>
        public void RemoveLayersData(List<string> layerNames)
        {
            // Matching uses exact, case-sensitive List.Contains. Layers itself is not changed,
            // only Elements.
            Elements.RemoveAll(it => layerNames.Contains(it.LayerName));
        }

        /// <summary>
        /// 指定图层数据存入另外的文件，可指定是否附加到原文件之后
        /// </summary>
        /// <param name="layerNames"></param>
        /// <param name="destFile"></param>
        /// <param name="prefix">添加前缀</param>
        /// <returns></returns>
        public bool SaveLayerTo(List<string> layerNames, string destFile, string prefix, bool append = false)
        {
            // Builds the whole text in memory first, so the file is touched only after every
            // matching element has been converted with ToString.
            StringBuilder sb = new StringBuilder();
            string CurLayer = string.Empty;
            foreach (DrawerElementBase element in Elements)
            {
                if (!layerNames.Contains(element.LayerName)) continue;
                // A prefixed "Layer M" header is written each time the layer changes between
                // consecutive matching elements. Interleaved layers therefore repeat headers: the
                // order A, B, A yields three headers.
                if (!CurLayer.Equals(element.LayerName))
                {
                    CurLayer = element.LayerName;
                    sb.AppendLine($"Layer M {prefix}{CurLayer}");
                }
                sb.AppendLine(element.ToString());
            }

            // With append the text goes after any existing content of destFile; otherwise the file
            // is replaced.
            if (append)
                File.AppendAllText(destFile, sb.ToString(), Encoding.Default);
            else
                File.WriteAllText(destFile, sb.ToString(), Encoding.Default);

            // Returns true whenever it returns; I/O failures surface as exceptions from File, not
            // as false.
            return true;
        }

        /// <summary>
        /// Changes only the XY_STYLE_LAYER_SORT bit and leaves the other bits in dwFlags as they
        /// are.
        /// </summary>
        public void EnableLayerSort(bool bEnable)
        {
            if (bEnable)
                dwFlags |= XY_STYLE_LAYER_SORT;
            else
                dwFlags &= ~XY_STYLE_LAYER_SORT;
        }


        /// <summary>
        /// Writes the Version line, then each symbol's text appended as is, with no line break
        /// added between symbols.
        /// </summary>
        public string SymbolsToDfdString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"Version {Version}");
            foreach (Symbol sy in Symbols)
            {
                sb.Append(sy.ToDfdString());
            }

            return sb.ToString();
        }

        //保存时用
        public string LegentToDfdString()
        {
            // Same output as SymbolsToDfdString, followed by one line per style, with no name,
            // display range, layers or elements.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"Version {Version}");
            foreach (Symbol sy in Symbols)
            {
                sb.Append(sy.ToDfdString());
            }

            foreach (var st in Styles)
            {
                sb.AppendLine((st.ToDfdString()));
            }
            
            return sb.ToString();
        }

        //保存时用
        public string ToDfdString()
        {
            // Section order: Version, optional Name, optional Display, symbols, styles, a fixed
            // default property block, then elements grouped by layer.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"Version {Version}");
            if (!string.IsNullOrEmpty(Name))
            {
                sb.AppendLine($"Name {Name}");
            }

            // Skipped when DisplayRange equals RectangleF.Empty (all zero), so a read range of 0,0
            // to 0,0 is not written back.
            if (DisplayRange != RectangleF.Empty)
            {
                sb.AppendLine($"Display");
                sb.AppendLine(FormattableString.Invariant($"{DisplayRange.X},{DisplayRange.Y}"));     
                sb.AppendLine(FormattableString.Invariant($"{DisplayRange.Right},{DisplayRange.Bottom}"));
            }

            foreach (Symbol symbol in Symbols)
            {
                sb.Append(symbol.ToDfdString());
            }

            foreach (var st in Styles)
            {
                sb.AppendLine((st.ToDfdString()));
            }
            // Writes empty curve and point property blocks and State, Color and "Layer M 0" lines
            // before any element, so elements start on layer 0.
            sb.AppendLine("HowToViewCurve\r\n\r\nHowToViewPoint\r\n\r\nState 10\r\nColor 0\r\nLayer M 0");

            // Starts at "0" to match the header just written, so elements on layer 0 need no extra
            // Layer line.
            string CurLayer = "0";
            foreach (DrawerElementBase element in Elements)
            {
                // An element without a layer is written in place and does not change CurLayer, so
                // the next layered element is compared with the last real layer.
                if (element.LayerName == null)
                {
                    sb.AppendLine(element.ToString());
                    continue;
                }

                // The comparison is ordinal and case-sensitive, so names that differ only in case
                // each get their own Layer line.
                if (!element.LayerName.Equals(CurLayer))
                {
                    CurLayer = element.LayerName;
                    sb.AppendLine($"Layer M {CurLayer}");
                }
                sb.AppendLine(element.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Deletes any existing file, then writes the full ToDfdString text. Returns true or throws
        /// on an I/O failure.
        /// </summary>
        public bool Save()
        {
            if (File.Exists(FilePath))
                File.Delete(FilePath);

            using (var sw = new StreamWriter(FilePath, false, Encoding.Default))
            {
                sw.Write(ToDfdString());
            }

            return true;
        }

        public int DfdReadBuffer(string data)
        {
            string[] separatingStrings = { System.Environment.NewLine };
            // Splits only on Environment.NewLine, so the buffer's line breaks must match the
            // running platform. Any other break stays inside a line, and that text is parsed as
            // one line.
            string[] data_lines = data.Split(separatingStrings, System.StringSplitOptions.None);

            int curLine = 0;

            var code = DfdRead(data_lines, ref curLine);

            // Unnamed styles are dropped after parsing, as the file reader does for non-XYZ files.
            Styles.RemoveAll(it => it.Name == null);

            return code;
        }

        /// <summary>
        /// Returns 0 when the file does not exist. Otherwise it returns the element count for .XYZ
        /// files and 1 for the keyword format. The version argument is not passed on, so the
        /// keyword parser uses DefaultVersion.
        /// </summary>
        public int DfdRead(string file, short version = 0)
        {
            FilePath = file;
            if (!File.Exists(FilePath)) return 0;

            string ext = Path.GetExtension(FilePath).ToUpper();
            // The encoding comes from CharsetDetector; when nothing is detected, the lines are
            // read with Encoding.Default.
            DetectionResult result = CharsetDetector.DetectFromFile(FilePath);

            //Read the contents of the file into a string array
            string[] DataLines = File.ReadAllLines(FilePath, result.Detected?.Encoding ?? Encoding.Default);  ////分行
            int curLine = 0;
            int Read = 0;
            // The extension is compared upper-cased, so .xyz and .XYZ both go to XyzRead. Every
            // other extension uses the keyword parser.
            switch (ext)
            {
                case ".XYZ":
                    Read = XyzRead(DataLines, ref curLine);
                    break;
                default:
                    Read = DfdRead(DataLines, ref curLine);

                    Styles.RemoveAll(it => it.Name == null);

                    break;
            }
            return Read;
        }

        /// <summary>
        /// Reads keyword lines starting at curLine and advances that shared cursor; the nested
        /// readers take the same cursor and move it past the lines they consume. Each branch ends
        /// the iteration, so the order of the checks decides which handler takes a line that
        /// matches several prefixes. The loop ends at the last line or at ENDNEW, EndGroup or
        /// EndBlock, and returns 1 either way.
        /// </summary>
        public int DfdRead(string[] saFileData, ref int curLine, short version = 0)
        {
            // A version of zero or less means DefaultVersion. It is passed to Symbol,
            // CurveProperty and PointProperty reads, while groups, lines and meshes get 0.
            if (version <= 0)
                version = DefaultVersion;

            //Loop through each line
            int fileLength = saFileData.Length;

            ScanFormatted scanner = new ScanFormatted();
            CurveProperty curve = null;
            PointProperty point = null;

            // Layer given to new elements until a LAYER line or a "<layer> M <name>" line switches
            // it. It starts as "0" to match the writer's default layer.
            string strLayerCur = "0";

            string strCur = string.Empty;
            while (curLine < fileLength)
            {
                string[] sa;
                strCur = saFileData[curLine++];

                // Empty lines are kept as DrawerOther elements, so blank lines keep their place in
                // Elements.
                if (string.IsNullOrEmpty(strCur))
                {
                    Elements.Add(new DrawerOther(strCur));
                    continue;
                }
                // Checked as an exact match before the LAYER prefix branch, which would otherwise
                // also take this line.
                if (strCur.Equals("LAYERVIEW", StringComparison.CurrentCultureIgnoreCase))
                {
                    EnableLayerSort(true);
                    continue;
                }

                // Everything after the first four characters is the name, for example "Name  Map1"
                // gives "Map1".
                if (strCur.StartsWith("NAME", StringComparison.CurrentCultureIgnoreCase))
                {
                    Name = strCur.Substring(4).Trim();
                    continue;
                }

                // The scale values are on the next line, which is consumed here. Fewer than two
                // numbers leave ScaleSize unchanged, and a component below 1e-10 in magnitude
                // resets both to 1: "0 2" gives 1 by 1.
                if (strCur.Equals("SCALE", StringComparison.CurrentCultureIgnoreCase) ||
                    strCur.Equals("VIEWSCALE", StringComparison.CurrentCultureIgnoreCase))
                {
                    strCur = saFileData[curLine++];
                    int n = scanner.Parse(strCur, "%f %f %f");
                    if (n >= 2)
                    {
                        ScaleSize = new SizeF((float)scanner.Results[0], (float)scanner.Results[1]);
                        if (Math.Abs(ScaleSize.Width) < 0.0000000001 || Math.Abs(ScaleSize.Height) < 0.0000000001)
                        {
                            ScaleSize = new SizeF(1f, 1f);
                        }
                    }
                    continue;
                }
                //多个布局背景设置
                if (strCur.Equals("PRINTTEMPLATE", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The four lines after the keyword are consumed and joined without separators
                    // into one Content string.
                    DrawerPrintTemplate printTemplate = new DrawerPrintTemplate();
                    StringBuilder printcontent = new StringBuilder();
                    printcontent.Append(saFileData[curLine++]);
                    printcontent.Append(saFileData[curLine++]);
                    printcontent.Append(saFileData[curLine++]);
                    printcontent.Append(saFileData[curLine++]);
                    printTemplate.Content = printcontent.ToString();
                    PrintTemplates.Add(printTemplate);
                    continue;
                }
                if (strCur.StartsWith("VERSION", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The line is upper-cased so the literal VERSION in the pattern matches any
                    // casing. Only the Version property changes; the version already chosen for
                    // this call's sub-readers stays the same.
                    if (scanner.Parse(strCur.ToUpper(), "VERSION %d") >= 1)
                    {
                        Version = (int)scanner.Results[0];
                    }

                    continue;
                }

                // Reads two corner lines of the form "x,y". A line that does not give two numbers
                // leaves that corner at 0,0. For example, 10,20 and 110,70 give a rectangle at
                // 10,20 with width 100 and height 50.
                if (strCur.Equals("Display", StringComparison.CurrentCultureIgnoreCase))
                {
                    PointF ptBeg = new PointF();
                    strCur = saFileData[curLine++];
                    if (scanner.Parse(strCur, "%f,%f") > 1)
                    {
                        ptBeg = new PointF((float)scanner.Results[0], (float)scanner.Results[1]);
                    }

                    PointF ptEnd = new PointF();
                    strCur = saFileData[curLine++];
                    if (scanner.Parse(strCur, "%f,%f") > 1)
                    {
                        ptEnd = new PointF((float)scanner.Results[0], (float)scanner.Results[1]);
                    }

                    DisplayRange = new RectangleF(ptBeg.X, ptBeg.Y, ptEnd.X - ptBeg.X, ptEnd.Y - ptBeg.Y);
                  
                    continue;
                }

                // Legends Prepare
                if (strCur.StartsWith("New ", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Everything after "New " is the symbol id; Symbol.DfdRead continues from the
                    // next line with the shared cursor.
                    string id = strCur.Substring(4);
                    Symbol symbol = new Symbol(id);
                    symbol.DfdRead(saFileData, ref curLine, version);
                    Symbols.Add(symbol);

                    continue;
                }


                // End markers stop this loop with the cursor just past the marker, so a caller
                // holding the same cursor resumes after the nested section.
                if (strCur.Equals("ENDNEW", StringComparison.CurrentCultureIgnoreCase))
                {
                    break;
                }

                //Group
                //Group <Block name> <save device x, y> 
                //         similar to New except only one copy exists . Inserted block begin with 
                //         string Block(Old Dfd) or Group
                if (strCur.Equals("Group", StringComparison.CurrentCultureIgnoreCase) ||
                    strCur.Equals("Block", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A group is stored as one element on the current layer and reads its own
                    // content from the following lines.
                    DrawerGroup blockObject = new DrawerGroup();
                    blockObject.LayerName = strLayerCur;

                    blockObject.DfdRead(saFileData, ref curLine, 0);
                    Elements.Add(blockObject);
                    continue;
                }

                // Same as ENDNEW, for group and block sections.
                if (strCur.Equals("EndGroup", StringComparison.CurrentCultureIgnoreCase) ||
                    strCur.Equals("EndBlock", StringComparison.CurrentCultureIgnoreCase))
                {
                    break;
                }

                if (strCur.Equals("HowToViewCurve", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The property is added to Elements before reading, so it keeps its position.
                    // It moves to Styles and is forgotten only when the read returns 1 and yields
                    // a name. Otherwise it stays current, and a Clone of it goes to each following
                    // Pline.
                    curve = new CurveProperty(this);
                    Elements.Add(curve);
                    if (curve.DfdRead(saFileData, ref curLine, version) == 1)
                    {
                        //如果Name存在，说明是另一种style, 
                        if (!string.IsNullOrEmpty(curve.Name))
                        {
                            Elements.Remove(curve);
                            Styles.Add(curve);
                            curve = null;
                        }
                    }
                    continue;
                }

                if (strCur.Equals("HowToViewPoint", StringComparison.CurrentCultureIgnoreCase))
                {

                    // Handled like HowToViewCurve. A point property that stays current can later
                    // be named by a "<layer> HowToViewPoint" line, or moved to Styles by a "LAYER
                    // HowToViewPoint" line.
                    point = new PointProperty(this);

                    Elements.Add(point);
                    if (point.DfdRead(saFileData, ref curLine, version) == 1)
                    {
                        if (!string.IsNullOrEmpty(point.Name))
                        {
                            Elements.Remove(point);
                            Styles.Add(point);
                            point = null;
                        }
                    }
                    continue;
                }


                // 读取 Pline 的数据内容
                if (strCur.StartsWith("Pline", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Lines take the current layer, and receive a Clone of the current curve
                    // property when one is pending.
                    DrawerLine pline = new DrawerLine();
                    pline.LayerName = strLayerCur;

                    // Text after the six characters of "Pline " is the name, so "Pline F1" gives
                    // F1. A bare "Pline" leaves Name unset.
                    if (strCur.Length > 6) //"Pline n"
                        pline.Name = strCur.Substring(6);

                    // The line is added to Elements only when its reader returns true.
                    bool b = pline.DfdRead(saFileData, ref curLine, 0);
                    if (b)
                    {
                        if (curve != null)
                        {
                            pline.Property = (CurveProperty)curve.Clone();
                        }
                        Elements.Add(pline);
                    }
                    continue;
                }

                //<X> <Y> <Z> <Angle> <Name>  shoube 3dPoint Point->Label 
                if (strCur.StartsWith("3dPoint", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Results[0] holds the keyword, so X and Y are Results[1] and [2]. n counts
                    // all parsed fields, so n > 3 means Z was found, n > 4 the angle and n > 5 the
                    // name.
                    int n = scanner.Parse(strCur, "%s %f,%f,%f %f %s");
                    DrawerPoint point3d = new DrawerPoint();
                    point3d.LayerName = strLayerCur;
                    point3d.X = Convert.ToDouble(scanner.Results[1]);
                    point3d.Y = Convert.ToDouble(scanner.Results[2]);

                    if (n > 3)
                    {
                        point3d.Z = Convert.ToDouble(scanner.Results[3]);
                    }

                    if (n > 4)
                    {
                        point3d.Angle = Convert.ToDouble(scanner.Results[4]);
                    }

                    if (n > 5)
                    {
                        point3d.Name = scanner.Results[5].ToString();
                    }
                    Elements.Add(point3d);
                    continue;

                }

                //<X> <Y> <Z> <Name>
                if (strCur.StartsWith("Point", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Same field layout as 3dPoint without the angle, so the name is Results[4]
                    // when n > 4. The prefix test also matches any longer word starting with
                    // Point.
                    int n = scanner.Parse(strCur, "%s %f,%f,%f %s");
                    DrawerPoint point3d = new DrawerPoint();
                    point3d.LayerName = strLayerCur;
                    point3d.X = Convert.ToDouble(scanner.Results[1]);
                    point3d.Y = Convert.ToDouble(scanner.Results[2]);

                    if (n > 3)
                    {
                        point3d.Z = Convert.ToDouble(scanner.Results[3]);
                    }

                    if (n > 4)
                    {
                        point3d.Name = scanner.Results[4].ToString();
                    }
                    Elements.Add(point3d);
                    continue;
                }


                //Text Content
                if (strCur.StartsWith("FONT", StringComparison.CurrentCultureIgnoreCase))
                {
                    // FONT lines are kept verbatim as DrawerOther on the current layer.
                    DrawerOther drawOther = new DrawerOther(strCur);
                    drawOther.LayerName = strLayerCur;

                    Elements.Add(drawOther);
                    continue;
                }

                if (strCur.StartsWith("Mesh", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Splitting on spaces with empty entries removed lets the first word be
                    // compared whole. A line such as "MeshX" passes the prefix test but is skipped
                    // without being stored.
                    string[] tmp = strCur.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    string first = tmp[0];

                    if (!first.Equals("Mesh", StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    DrawerMesh mesh = new DrawerMesh();
                    mesh.LayerName = strLayerCur;

                    mesh.DfdRead(saFileData, ref curLine, 0);
                    Elements.Add(mesh);
                    continue;
                }

                if (strCur.StartsWith("CLASS", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Split() keeps empty entries, so a second space shifts the name out of
                    // tmp[1]. Unlike the LAYER branch, CLASS adds the layer without checking
                    // whether one with that name already exists.
                    string[] tmp = strCur.Split();
                    if (tmp.Length > 1 && !tmp[1].Equals("LAYER", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Layers.Add(new DrawerLayer(tmp[1]));
                    }
                    //CLASS HowToViewPoint HowToViewCurve LAYER
                    continue;
                }
                if (strCur.StartsWith("LAYER", StringComparison.CurrentCultureIgnoreCase))
                {
                    // "LAYER HowToViewPoint" or "LAYER HowToViewCurve" turns the pending property
                    // into a style named after the current layer. These token tests are
                    // case-sensitive.
                    string[] tmp = strCur.Split();
                    if (tmp.Length > 1)
                    {
                        if(tmp[1] == "HowToViewPoint" && point != null)
                        {
                            Elements.Remove(point);
                            point.Name = strLayerCur;
                            Styles.Add(point);
                            point = null;
                            continue;
                        }

                        if (tmp[1] == "HowToViewCurve" && curve != null)
                        {
                            Elements.Remove(curve);
                            curve.Name = strLayerCur;
                            Styles.Add(curve);
                            curve = null;
                            continue;
                        }
                    }
                    // Otherwise the third token becomes the current layer: "Layer M Roads", the
                    // form ToDfdString writes, switches to Roads. The layer is registered only if
                    // no layer with that name exists yet.
                    if (tmp.Length > 2)
                    {
                        strLayerCur = tmp[2];

                        if(Layers.Find(it => it.Name == strLayerCur) == null)
                        {
                            Layers.Add(new DrawerLayer(strLayerCur));
                        }

                    }
                    continue;
                }

                // Shade lines are consumed and dropped, so they are neither parsed nor kept in
                // Elements.
                if (strCur.StartsWith("Shade", StringComparison.CurrentCultureIgnoreCase))
                {
                    //Shade 0 0 255#;9:9:0:0:1:2:5053203:1:1#:0               //shade color

                    continue;
                }

                // 默认依据这个类型
                sa = strCur.Split();
                // Fallback: a line whose first token is a known layer name is read as a command
                // for that layer. Anything else is kept as a raw DrawerOther.
                if (sa.Length > 1)
                {
                    // Layer names are matched exactly and case-sensitively, so the layer must have
                    // been registered by an earlier CLASS, LAYER or M line.
                    var layer = Layers.FirstOrDefault(it => it.Name.Equals(sa[0]));
                    if (layer != null)
                    {
                        if (sa[1] == "M")
                        {
                            if (sa.Length > 2)
                            {
                                // Nested layer names join parent and child with a backslash, so
                                // "Geo M Faults" switches to Geo\Faults. The command line itself
                                // is kept as a DrawerOther.
                                strLayerCur = sa[0] + "\\" + sa[2];
                                Layers.Add(new DrawerLayer(strLayerCur));
                                Elements.Add(new DrawerOther(strCur));
                            }
                            else
                            {
                                Elements.Add(new DrawerOther(strCur));
                            }
                        }
                        // Without a property read before, the line is kept as raw text.
                        else if (sa[1] == "HowToViewPoint" && point != null)
                        {
                            // Names the pending point property after the current layer but leaves
                            // it in Elements instead of moving it to Styles.
                            point.Name = strLayerCur;
                        }
                        else if (sa[1] == "HowToViewCurve" && curve != null)
                        {
                            // Same as the point case, for the pending curve property.
                            curve.Name = strLayerCur;
                        }
                        else
                        {
                            var other = new DrawerOther(strCur);
                            Elements.Add(other);
                        }
                    }
                    else
                    {
                        var other = new DrawerOther(strCur);
                        Elements.Add(other);
                    }

                }
                else
                {
                    var other = new DrawerOther(strCur);
                    Elements.Add(other);
                }
            }
            // The result does not reflect how many lines were recognised; unknown lines end up as
            // DrawerOther instead of failing the read.
            return 1;
        }

        /// <summary>
        /// Exact, case-sensitive match on LayerName. Layers is not updated, so a DrawerLayer with
        /// the old name remains.
        /// </summary>
        public void RenameLayer(string layerSource, string layerDest)
        {
            foreach (DrawerElementBase element in Elements)
            {
                if (element.LayerName == layerSource)
                {
                    element.LayerName = layerDest.Clone().ToString();
                }
            }
        }

        /// <summary>
        /// Changes only DrawerLine elements whose IsCoordinates(data) is true, and a null newName
        /// or newLayer leaves that field as it is. The result holds one (old name, new name) pair
        /// per renamed line, in Elements order. It is empty when nothing matched or newName is
        /// null.
        /// </summary>
        public List<KeyValuePair<string, string>> RenameElement(Object data, string newName, string newLayer)
        {
            List<KeyValuePair<string, string>> renamed = new List<KeyValuePair<string, string>>();

            foreach (DrawerElementBase element in Elements)
            {
                if (!(element is DrawerLine line)) continue;
                if (!line.IsCoordinates(data)) continue;

                if (newName != null)
                {
                    string NewName = new string(newName.ToCharArray());
                    renamed.Add(new KeyValuePair<string, string>(element.Name, NewName));
                    element.Name = NewName;
                }
                if (newLayer != null)
                {
                    element.LayerName = new string(newLayer.ToCharArray());
                }
            }
            return renamed;
        }

        /// <summary>
        /// Parses every remaining line as comma-separated x,y,z and skips lines with fewer than
        /// three numbers. For example, "1.5,2,3" becomes DrawerXyz(1.5, 2, 3).
        /// </summary>
        public Int32 XyzRead(string[] saFileData, ref int curLine)
        {
            string line = string.Empty;
            ScanFormatted scanner = new ScanFormatted();

            int fileLength = saFileData.Length;
            while (curLine < fileLength)
            {
                line = saFileData[curLine++];
                int n = scanner.Parse(line, "%lf,%lf,%lf");

                if (n >= 3)
                {
                    DrawerXyz xyz = new DrawerXyz((double)scanner.Results[0], (double)scanner.Results[1], (double)scanner.Results[2]);
                    Elements.Add(xyz);
                }
            }
            // Returns the size of Elements, which includes elements present before this call, not
            // only those read here.
            return Elements.Count;
        }
    }
}
