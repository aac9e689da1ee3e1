/*
 * Writes drawing text as keyword blocks (Layer M, Pline, 3dPoint, FGrid, Proportion, FONT) to the
 * file named by FileName. Although the class derives from TextWriter, most methods open their own
 * StreamWriter on that path, write one block and close it, so no file handle is held between
 * calls. Nearly every such call first asks parseEncoding for the file's current encoding, so
 * appended text keeps it. A caller usually starts with a non-appending call that writes a Version
 * line and then appends later blocks. Some methods take the append flag as an argument, others
 * read the Append property, and the DataTable point writer always overwrites.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using UtfUnknown;
using System.IO;

namespace DfdIO {
    public class DfdWriter : TextWriter {
        private string fileName;
        /// <summary>
        /// Read only by WriteFile and by the string-based point and line writers. Methods that take
        /// their own append argument ignore it.
        /// </summary>
        private bool append = false;

        public DfdWriter(string fileName) {
            this.fileName = fileName;
        }

        public bool Append {
            get {
                return append;
            }
            set {
                append = value;
            }
        }

        /// <summary>
        /// Only reported to TextWriter callers. The file writers choose their encoding through
        /// parseEncoding instead.
        /// </summary>
        public override Encoding Encoding {
            get {
                return Encoding.Default;
            }
        }

        public string FileName {
            get {
                return fileName;
            }
            set {
                fileName = value;
            }
        }

        /// <summary>
        /// Wraps the caller's stream using the encoding detected for FileName. Closing the
        /// StreamWriter also closes swData, so the stream can't be used after this call.
        /// </summary>
        public void WriteData(string dataString, System.IO.Stream swData) {
            System.IO.StreamWriter sw2 = new System.IO.StreamWriter(swData, parseEncoding(fileName));
            sw2.Write(dataString);
            sw2.Flush();
            sw2.Close();
        }

        /// <summary>
        /// Creates the target directory if it is missing, then writes the text that
        /// DfFormat.DflineToString builds from the list. An append value of false replaces the
        /// file.
        /// </summary>
        public void WriteDfdLine(List<DfLine> dfLineList, bool append) {
            System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
            if (!fi.Directory.Exists) {
                fi.Directory.Create();
            }
            // parseEncoding runs before the constructor opens the file, so it still sees the old
            // contents even when append is false and the file is about to be truncated.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            string str = DfFormat.DflineToString(dfLineList);
            sw.Write(str);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Turns comma-separated rows into Pline groups. A Layer M header is written when the layer
        /// column changes, and a new Pline header when the name column changes within a layer. Only
        /// the previous row is compared, so rows must be grouped by layer and then by name. Example
        /// with name 0, x 1, y 2, z 3, l 4 and layer 5: the rows P1,10,20,5,0,L1 then
        /// P1,11,21,5,0,L1 then P2,30,40,6,0,L1 give Layer M L1, Pline.P1, 10,20,5,0, 11,21,5,0, a
        /// blank line, Pline.P2, and 30,40,6,0.
        /// </summary>
        public void WriteDfdLine(string dataBlock, int nameIndex, int xIndex, int yIndex, int zIndex, int lIndex,
                                 int layerIndex) {
            using System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, Append);
            string line;
            System.IO.StringReader sr = new System.IO.StringReader(dataBlock);
            string[] array;
            string layerOld = string.Empty;
            string nameOld = string.Empty;
            // Peek returns -1 at the end of the block, which ends the loop. Each row must contain
            // every indexed column, or the array access throws.
            while (sr.Peek() > 0) {
                line = sr.ReadLine();
                array = line.Split(',');
                // This handles the same layer with a new name, which starts another polyline. The
                // layer-change branch below sets nameOld itself, so each row gets at most one
                // Pline header.
                if (layerOld == array[layerIndex] && nameOld != array[nameIndex]) {
                    sw.WriteLine();
                    nameOld = array[nameIndex];
                    sw.WriteLine(string.Format("Pline.{0}", nameOld));
                }
                if (layerOld != array[layerIndex]) {
                    sw.WriteLine();
                    layerOld = array[layerIndex];
                    sw.WriteLine(string.Format("Layer M {0}", layerOld));
                    nameOld = array[nameIndex];
                    sw.WriteLine(string.Format("Pline.{0}", nameOld));
                }
                sw.WriteLine(string.Format("{0},{1},{2},{3}", array[xIndex], array[yIndex], array[zIndex], array[lIndex]));
            }
            sw.Flush();
            sw.Close();
        }

        public void WriteDfdPoint(string dataBlock, int nameIndex, int xIndex, int yIndex, int zIndex, int lIndex,
                                  int layerIndex) {
            // Formatting is left to DfFormat.ToDfdPoint. Whether the file is appended to or
            // replaced follows the Append property.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, Append, parseEncoding(fileName));
            sw.Write(DfFormat.ToDfdPoint(dataBlock, nameIndex, xIndex, yIndex, zIndex, lIndex, layerIndex));
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Columns follow dataFormat: name, x, y, then z, l and layer as the format adds them; an
        /// absent column is -1.
        /// </summary>
        public void WriteDfdPoint(string dataBlock, PointDataFormat dataFormat) {
            int nameIndex = 0;
            int xIndex = 1;
            int yIndex = 2;
            // Relies on the PointDataFormat values rising as columns are added. For example,
            // NameXYZL gives z 3 and l 4 but layer -1.
            int zIndex = dataFormat >= PointDataFormat.NameXYZ ? 3 : -1;
            int lIndex = dataFormat >= PointDataFormat.NameXYZL ? 4 : -1;
            int layerIndex = dataFormat >= PointDataFormat.NameXYZLL ? 5 : -1;
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, Append, parseEncoding(fileName));
            string str = DfFormat.ToDfdPoint(dataBlock, nameIndex, xIndex, yIndex, zIndex, lIndex, layerIndex);
            sw.Write(str);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Writes a Layer M line whenever a point's layer differs from the previous point's, so
        /// points should be sorted by layer. Each point needs a non-null Layer, because Equals is
        /// called on it.
        /// </summary>
        public void WriteDfdPoint(List<DfPoint> points, bool append) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            string layerOld = string.Empty;
            foreach (DfPoint pt in points) {
                if (!pt.Layer.Equals(layerOld)) {
                    layerOld = pt.Layer;
                    sw.WriteLine(string.Format("Layer M {0}", layerOld));
                }
                // Example: X 100, Y 200, Z 3, L 0 and Name P1 give "3dPoint 100,200,3 0 P1".
                sw.WriteLine(string.Format("3dPoint {0},{1},{2} {3} {4}", pt.X, pt.Y, pt.Z, pt.L, pt.Name));
            }
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Builds the same Layer M and 3dPoint lines as the list writer above, but returns them
        /// instead of writing to the file. AppendLine ends each line with Environment.NewLine.
        /// </summary>
        public string GetStrDfdPoints(List<DfPoint> points) {
            string layerOld = string.Empty;
            System.Text.StringBuilder sb = new StringBuilder();
            foreach (DfPoint pt in points) {
                if (!pt.Layer.Equals(layerOld)) {
                    layerOld = pt.Layer;
                    sb.AppendLine(string.Format("Layer M {0}", layerOld));
                }
                sb.AppendLine(string.Format("3dPoint {0},{1},{2} {3} {4}", pt.X, pt.Y, pt.Z, pt.L, pt.Name));
            }
            return sb.ToString();
        }

        //直接从DataTable写入点
        public void WriteDfdPoint(System.Data.DataTable dataTable, int nameIndex, int xIndex, int yIndex, int zIndex,
                                  int lIndex, int layerIndex) {
            // Always overwrites the file, whatever Append says. Cells are written through their
            // ToString text. A negative zIndex or lIndex writes 0 in that place, and a negative
            // layerIndex writes no Layer line at all.
            string layerDefault = "0";
            //打开文件
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false, parseEncoding(fileName));

            string layerOld = string.Empty;
            string z;
            string l;

            for (int i = 0; i < dataTable.Rows.Count; i++) {
                //不选择图层，全部一个图层
                if (layerIndex < 0) {
                    layerOld = layerDefault;
                }
                else if (!layerOld.Equals(dataTable.Rows[i][layerIndex].ToString())) {
                    // A Layer M line is written only when the cell text differs from the previous
                    // row's, so rows should be grouped by layer.
                    layerOld = dataTable.Rows[i][layerIndex].ToString();
                    sw.WriteLine(string.Format("Layer M {0}", layerOld));
                }

                //如果没有Z值，默认写0
                if (zIndex < 0) {
                    z = "0";
                }
                else {
                    z = dataTable.Rows[i][zIndex].ToString();
                }

                //如果没有L值，默认写0
                if (lIndex < 0) {
                    l = "0";
                }
                else {
                    l = dataTable.Rows[i][lIndex].ToString();
                }

                // Example with x 100, y 200, no z or l column, and name P1: "3dPoint 100,200,0 0
                // P1".
                sw.WriteLine(string.Format("3dPoint {0},{1},{2} {3} {4}", dataTable.Rows[i][xIndex],
                    dataTable.Rows[i][yIndex], z, l, dataTable.Rows[i][nameIndex]));
            }

            //关闭流
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Writes a layer entry whose Grid3D line refers to the grid file dfgFile by its path. A
        /// fresh file (append false) first gets a Version 2010 line.
        /// </summary>
        public void WriteDfg(string dfgFile, string layerName, bool append) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            if (!append) {
                sw.WriteLine("Version 2010");
            }

            sw.WriteLine("Layer M " + layerName);
            sw.WriteLine();
            sw.WriteLine("Grid3D " + dfgFile);
            sw.WriteLine();

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Follows the same header rule as WriteDfg, then writes data followed by a line break.
        /// </summary>
        public void WriteData(string data, bool append) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            if (!append) {
                sw.WriteLine("Version 2010");
            }

            sw.WriteLine(data);

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Writes the ToString text of insertDraw into the caller's stream. As with WriteData, the
        /// stream is closed afterwards.
        /// </summary>
        public void WriteDfInsertDraw(DFInsertDraw insertDraw, System.IO.Stream swData) {
            System.IO.StreamWriter sw2 = new System.IO.StreamWriter(swData, parseEncoding(fileName));
            sw2.Write(insertDraw.ToString());
            sw2.Flush();
            sw2.Close();
        }

        /// <summary>
        /// Writes dataString exactly as given, with no header and no added newline. Whether it
        /// appends or overwrites follows the Append property.
        /// </summary>
        public void WriteFile(string dataString) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, Append, parseEncoding(fileName));
            sw.Write(dataString);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Sizes an FGrid frame from the extent alone: the grid steps come from the two search
        /// loops, and the label sizes come from dl.
        /// </summary>
        public void WriteFrame(string layerName, double xMin, double yMin, double xMax, double yMax, bool append) {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName))) {
                double wd = xMax - xMin;
                double hgt = yMax - yMin;
                int xmax = (int) wd;
                int ymax = (int) hgt;
                // dl starts at 1/200 of the width and is quadrupled when the truncated area is
                // under 1,000,000. Width 1000 by height 800 gives an area of 800,000, so dl = 5 *
                // 4 = 20, dlint 20, dlintHalf 10 and dlintText 8.
                double dl = wd / 200;
                // The long cast stops the product from overflowing int for large extents, such as
                // 50,000 by 50,000.
                if ((long) ymax * xmax < 1000000) { //面积
                    dl = dl * 4;
                }

                int xint = 0;
                // Finds the smallest step i whose integer quotient xmax / i is 3, 4 or 5, which
                // gives three to five grid intervals. For xmax 1000, i = 166 gives 6 and i = 167
                // gives 5, so xint is 167. An extent under 3 matches no i and leaves the step at
                // 0.
                for (int i = 1; i < 2000000; i++) {
                    if ((xmax / i) < 6 && (xmax / i) > 2) {
                        xint = i;
                        break;
                    }
                }

                int yint = 0;
                // The vertical step uses the truncated height in the same way. Height 800 gives 6
                // at i = 133 and 5 at i = 134, so yint is 134.
                for (int i = 1; i < 2000000; i++) {
                    if ((ymax / i) < 6 && (ymax / i) > 2) {
                        yint = i;
                        break;
                    }
                }

                int xintval = xint;
                int yintval = yint;
                int dlint = (int) dl;
                int dlintHalf = dlint / 2;
                int dlintText = (int) (dlint * 0.4);

                //边栅格
                string str = string.Format(
                    "Layer M {0}\r\n" +
                    "FGrid\r\n" +
                    "{1},{2}\r\n" +
                    "{3},{4}\r\n" +
                    "{5} {6} {8} {7} 29263\r\n" +
                    "0 0 1 1\r\n" +
                    "{9} 2309 ",
                    layerName,
                    xMin - wd / 100,
                    yMin - hgt / 100,
                    xMax + wd / 100, //间距修改
                    yMax + hgt / 100,
                    xintval,
                    yintval,
                    dlint,
                    dlintText,
                    dlintHalf
                );
                // The block holds the Layer M line, FGrid, the two corners padded outward by 1% of
                // the width and height, a line with xint, yint, dlintText and dlint in that order,
                // a fixed line, and dlintHalf on the last line. The using block closes the writer
                // even if writing throws.
                sw.WriteLine(str);
            }
        }

        /// <summary>
        /// Writes the same FGrid block with a step, label size and line value chosen by the caller.
        /// The right edge is padded by 2.2% of the width instead of 1%. The smaller label value is
        /// 0.4 of frameFont, truncated, so frameFont 25 gives 10.
        /// </summary>
        public void WriteFrame(string layerName, double xMin, double yMin, double xMax, double yMax, bool append,
                               int frameStep, int frameFont, int frameThickness) {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName))) {
                double wd = xMax - xMin;
                double hgt = yMax - yMin;

                int xint = frameStep;
                int yint = frameStep;
                //（图内）
                int fr_size = frameFont;
                int fr_line = frameThickness;
                int num_loc = (int) (fr_size * 0.4);

                string str = string.Format(
                    "Layer M {0}\r\n" +
                    "FGrid\r\n" +
                    "{1},{2}\r\n" +
                    "{3},{4}\r\n" +
                    "{5} {6} {8} {7} 29263\r\n" +
                    "0 0 1 1\r\n" +
                    "{9} 2309 ",
                    layerName,
                    xMin - wd / 100,
                    yMin - hgt / 100,
                    xMax + wd / 100 * 2.2, //间距修改
                    yMax + hgt / 100,
                    xint,
                    yint,
                    fr_size,
                    num_loc,
                    fr_line
                );
                sw.WriteLine(str);
            }
        }

        /// <summary>
        /// Starts a file with a Version 2022 line when append is false. With append true it writes
        /// nothing, but opening in append mode still creates the file if it is missing.
        /// </summary>
        public void WriteHead(bool append) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            if (!append) {
                sw.WriteLine("Version 2022");
            }

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Appends by default. C# overload resolution prefers applicable methods declared in the
        /// most derived type, so a one-argument WriteLine(string) call on a DfdWriter reference
        /// binds here and goes to the file.
        /// </summary>
        public void WriteLine(string data, bool append = true) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            sw.WriteLine(data);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Returns the encoding detected from the existing file, so appended text matches it; a new
        /// or undetectable file, and one that holds only ASCII so far, uses Encoding.Default.
        /// </summary>
        internal static Encoding parseEncoding(string file) {
            Encoding ec = Encoding.Default;
            if (File.Exists(file)) {
                // CharsetDetector reads the existing file each time one of the writers opens it.
                // The null-conditional chain keeps the default when no result or no encoding comes
                // back.
                DetectionResult result = CharsetDetector.DetectFromFile(file);
                ec = result?.Detected?.Encoding ?? ec;
                // Without this, later non-ASCII text, such as the fixed layer name in WriteRuler,
                // would be written as '?' by ASCIIEncoding.
                if (ec is ASCIIEncoding) {
                    ec = Encoding.Default;
                }
            }

            return ec;
        }

        /// <summary>
        /// Places a Proportion block centered above the frame. dl is 1/40 of the width and is
        /// quadrupled for areas under 1,000,000. The bar length dlk uses integer division of scale
        /// by 100. Example with an extent of 0..1000 by 0..800, scale 250 and count 4: dl = 100,
        /// dlk = 2 * 4 = 8, x = (1000 - 8) / 2 = 496, dlt = 8 + 100 * 0.35 = 43, so y = 843.
        /// </summary>
        public void WriteProportion(string layerName, double xMin, double yMin, double xMax, double yMax, int scale, int count,
                                    bool appent) {
            double wd = xMax - xMin;
            double hgt = yMax - yMin;
            int intType = 0;
            double dl = wd / 40;
            if (wd * hgt < 1000000) { //面积
                dl = dl * 4;
                intType = 1;
            }

            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, appent, parseEncoding(fileName));
            double dlk = scale / 100 * count;
            double x = xMin + (xMax - xMin - dlk) / 2;
            double dlt = (yMax - yMin) / 100 + dl * 0.6;
            if (intType == 1) {
                dlt = (yMax - yMin) / 100 + dl * 0.35;
            }

            double y = yMax + dlt;

            //写图框题头
            string str = string.Format(
                "Layer M {0}\r\n" +
                "Proportion\r\n" +
                "{1},{2}\r\n" +
                "0 0 {3} 1 1 {4} 16386 1\r\n",
                layerName,
                x,
                y,
                scale / 100,
                count
            );
            sw.WriteLine(str);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Writes the same Proportion block, but the vertical gap above yMax is the caller's offset
        /// instead of a value derived from the extent.
        /// </summary>
        public void WriteProportion(string layerName, double xMin, double yMin, double xMax, double yMax, int scaleValue,
                                    int count, bool appent,
                                    int offset) {
            double wd = xMax - xMin;
            double hgt = yMax - yMin;

            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, appent, parseEncoding(fileName));
            double dlk = scaleValue / 100 * count;
            double x = xMin + (xMax - xMin - dlk) / 2;
            double dlt = offset;
            double y = yMax + dlt;

            //写图框题头
            string str = string.Format(
                "Layer M {0}\r\n" +
                "Proportion\r\n" +
                "{1},{2}\r\n" +
                "0 0 {3} 1 1 {4} 16386 1\r\n",
                layerName,
                x,
                y,
                scaleValue / 100,
                count
            );
            sw.WriteLine(str);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Writes a centered FONT block above the frame, with the title between braces. dl is 1/40
        /// of the width and is quadrupled for areas under 1,000,000. The gap above yMax is 1% of
        /// the height plus 2 dl, or plus 1.5 dl for small areas. Example: 0..1000 by 0..800 gives
        /// dl 100, text height 40 and a gap of 8 + 150 = 158, so the title is anchored at 500,958.
        /// </summary>
        public void WriteTitle(string layerName, double xMin, double yMin, double xMax, double yMax, string title,
                               bool append) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            double wd = xMax - xMin;
            double hgt = yMax - yMin;
            int intType = 0;
            if (wd * hgt < 1000000) { //面积
                intType = 1;
            }

            double dl = wd / 40;
            if (intType == 1) {
                dl = dl * 4;
            }

            double text_h = dl * 0.4;
            int han_count = (Encoding.Default.GetBytes(title.ToCharArray())).Length;
            double text_x = dl * han_count / 2;
            double title_x = (xMax + xMin) / 2;
            double dlt = (yMax - yMin) / 100 + dl * 2;
            if (intType == 1) {
                dlt = (yMax - yMin) / 100 + dl * 1.5;
            }

            double title_y = yMax + dlt;

            //写图框题头
            string str = string.Format(
                "Layer M {0}\r\n" +
                "FONT {1:F2},{2:F2},0.00000000 98\r\n" +
                "{{\r\n" +
                "{3}\r\n" +
                "}}\r\n" +
                "{4:F2} {5:F2} 0.000000 0 400 0 0 0 1 0 16 0 0 Times New Roman\r\n",
                layerName,
                title_x,
                title_y,
                title,
                text_h,
                dl
            );
            // The doubled braces in the format emit literal { and } lines around the title. The
            // last line holds text_h and then dl, each with two decimals.
            sw.WriteLine(str);
            sw.Flush();
            sw.Close();
        }

        public void WriteRuler(double xMin, double yMin, double xMax, double yMax, string title, bool rotate,
                               bool append) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));
            double wd = xMax - xMin;
            double hgt = yMax - yMin;
            int intType = 0;
            if (wd * hgt < 1000000) { //面积
                intType = 1;
            }

            double dl = wd / 40;
            if (intType == 1) {
                dl = dl * 4;
            }

            double text_h = dl * 0.4;
            int han_count = (Encoding.Default.GetBytes(title.ToCharArray())).Length;
            double text_x = dl * han_count / 2;
            double title_x = (xMax + xMin) / 2;
            double dlt = (yMax - yMin) / 100 + dl * 2;
            if (intType == 1) {
                dlt = (yMax - yMin) / 100 + dl * 1.5;
            }

            double title_y = yMax + dlt;

            if (rotate) {
                double wd1 = xMax - xMin;
                double hgt1 = yMax - yMin;
                double cx = xMin + wd1 / 2;
                double cy = yMin + hgt1 / 2;
                double x0 = cx + (xMin - cx);
                double y0 = cy - (yMin - cy);
            }

            // The polyline on the fixed layer runs from 100 units above the bottom-left corner
            // down to that corner, along the bottom edge to xMax, then up to 100 units above yMax
            // at the right edge. The interpolated strings are already complete when string.Format
            // sees them, and plain numbers contain no braces, so Format returns them unchanged.
            string str = string.Format(
                $"Layer M 刻度尺\r\n" +
                $"Pline\r\n" +
                $"{xMin},{yMin + 100}\r\n" +
                $"{xMin},{yMin}\r\n" +
                $"{xMax},{yMin}\r\n" +
                $"{xMax},{yMax + 100}"
            );
            sw.WriteLine(str);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Writes the same FONT block, with dl set directly to fontHeight and the title raised by
        /// offset above yMax. For example, fontHeight 20 gives a text height of 8 and a second
        /// value of 20.
        /// </summary>
        public void WriteTitle(string layerName, double xMin, double yMin, double xMax, double yMax, string title,
                               bool append,
                               int fontHeight, int offset) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, parseEncoding(fileName));

            double wd = xMax - xMin;
            double hgt = yMax - yMin;

            double dl = fontHeight;
            double text_h = dl * 0.4;
            int han_count = (Encoding.Default.GetBytes(title.ToCharArray())).Length;
            double text_x = dl * han_count / 2;
            double title_x = (xMax + xMin) / 2;
            double dlt = offset;
            double title_y = yMax + dlt;

            //写图框题头
            string str = string.Format(
                "Layer M {0}\r\n" +
                "FONT {1:F2},{2:F2},0.00000000 74\r\n" +
                "{{\r\n" +
                "{3}\r\n" +
                "}}\r\n" +
                "{4:F2} {5:F2} 0.000000 0 400 0 0 0 1 0 16 0 0 Times New Roman\r\n",
                layerName,
                title_x,
                title_y,
                title,
                text_h,
                dl
            );
            sw.WriteLine(str);
            sw.Flush();
            sw.Close();
        }
    }
}
