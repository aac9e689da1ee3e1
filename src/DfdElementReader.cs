/*
 * Reads a DFD text file line by line and tracks which kind of element the latest line belongs to,
 * so callers can loop on ReadLine and then pull out the body of a line or grid element. The
 * StreamReader opens lazily on the first read and stays open, sharing one position across
 * ReadLine, ReadGridData, ReadLineElement and ReadToEnd, until EndReader closes it and clears the
 * parse state. Layer names come from 'Layer M ' lines and element names from '3dPoint' and 'Pline'
 * headers. Lines between 'New ' and 'EndNew', which may nest, are reported as symbols without
 * further classification.
 */
using System.Text;

namespace DfdIO
{
    public class DfdElementReader
    {
        /// <summary>
        /// Updated as a side effect of ReadLine; callers read it after each line to learn which
        /// element that line belongs to.
        /// </summary>
        public DfdIO.Elements.ElementType CurElementType { get; set; } = DfdIO.Elements.ElementType.ELEMENT_NONE;

        public string FileName { get; set; } = string.Empty;



        public string LayerName { get; set; } = string.Empty;



        public string HeadData { get; set; } = string.Empty;

        /// <summary>
        /// Name parsed from the latest '3dPoint' or 'Pline' header; ReadLineElement copies it into
        /// the line it builds.
        /// </summary>
        private string currentElementName = string.Empty;
        /// <summary>
        /// Null means no line has been read since the reader was opened or reset; ReadLine uses it
        /// to look back one line.
        /// </summary>
        private string currentLine = null;
        private StreamReader? reader = null;
        /// <summary>
        /// Nesting depth of 'New ' ... 'EndNew' symbol blocks; while it is above zero, lines are
        /// not classified as elements or layers.
        /// </summary>
        private int symbolCount = 0;

        public DfdElementReader(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// Clears the parse state so the next ReadLine reopens the file from its start; FileName
        /// and LayerName are kept.
        /// </summary>
        public void EndReader()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }

            HeadData = string.Empty;
            currentElementName = string.Empty;
            CurElementType = DfdIO.Elements.ElementType.ELEMENT_NONE;
            currentLine = null;
        }

        public string ReadLine()
        {
            if (reader == null)
            {
                // Depth is reset only when the file is opened, so a fresh pass starts outside any
                // symbol block.
                symbolCount = 0;
                reader = new StreamReader(FileName, Encoding.Default);
            }

            string preLine = (currentLine != null) ? currentLine : string.Empty;
            currentLine = reader.ReadLine();

            if (currentLine == null)
            {
                return currentLine;
            }

            // A blank line directly after a bare 'HowToViewCurve' or 'HowToViewPoint' line ends
            // that style section.
            if (currentLine.Length == 0)
            {
                if (preLine.Equals("HowToViewCurve") || preLine.Equals("HowToViewPoint"))
                {
                    CurElementType = DfdIO.Elements.ElementType.ELEMENT_NONE;
                    return currentLine;
                }
            }

            // Blocks nest, so the type goes back to none only when the outermost block closes.
            if (currentLine.StartsWith("New "))
            {
                symbolCount++;
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_SYMBOLS;
            }
            else if (currentLine.StartsWith("EndNew"))
            {
                symbolCount--;
                if (symbolCount == 0)
                {
                    CurElementType = DfdIO.Elements.ElementType.ELEMENT_NONE;
                }
            }

            // Inside a symbol block, layer and element headers are returned without changing the
            // type or LayerName. The 'EndNew' that closes the outermost block falls through and is
            // checked like any other line.
            if (symbolCount > 0)
            {
                return currentLine;
            }

            // A style section keeps its type until a blank line after its header or a 'Layer
            // HowToView...' line resets it, so 'Layer M ' lines inside it do not change LayerName.
            if (currentLine.StartsWith("HowToViewCurve") || currentLine.StartsWith("HowToViewPoint"))
            {
                if (CurElementType != DfdIO.Elements.ElementType.ELEMENT_SYMBOLS)
                {
                    CurElementType = DfdIO.Elements.ElementType.ELEMENT_STYLES;
                }
            }

            if (currentLine.StartsWith("Layer HowToViewCurve") || currentLine.StartsWith("Layer HowToViewPoint"))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_NONE;
            }
            if (currentLine.StartsWith("Layer M "))
            {
                if (CurElementType == DfdIO.Elements.ElementType.ELEMENT_STYLES || CurElementType == DfdIO.Elements.ElementType.ELEMENT_SYMBOLS)
                {
                }
                else
                {
                    // Skips the 8-character 'Layer M ' prefix: 'Layer M Faults' gives 'Faults'.
                    LayerName = currentLine.Substring(8, currentLine.Length - 8);
                    CurElementType = DfdIO.Elements.ElementType.ELEMENT_NONE;
                }
            }
            // For '3dPoint 100,200,5 0 W1', the text after the prefix splits on commas into '100',
            // '200' and '5 0 W1'. The third part splits on spaces into '5', '0' and 'W1', so the
            // name is 'W1'. A line with fewer fields throws IndexOutOfRangeException.
            if (CurElementType != DfdIO.Elements.ElementType.ELEMENT_SYMBOLS && currentLine.StartsWith("3dPoint ", StringComparison.CurrentCultureIgnoreCase))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_POINT;
                string[] values = currentLine.Substring(8, currentLine.Length - 8).Split(',');
                string[] attribute = values[2].Split(' ');
                currentElementName = attribute[2];
            }
            else if (CurElementType != DfdIO.Elements.ElementType.ELEMENT_SYMBOLS && currentLine.StartsWith("Pline", StringComparison.CurrentCultureIgnoreCase))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_LINE;
                // A bare 'Pline' has no name; otherwise the name starts after the separator at
                // index 5, so 'Pline.F1' gives 'F1'.
                if (currentLine.Length == 5)
                {
                    currentElementName = string.Empty;
                }
                else
                {
                    currentElementName = currentLine.Substring(6, currentLine.Length - 6);
                }
            }
            else if (CurElementType != DfdIO.Elements.ElementType.ELEMENT_SYMBOLS && currentLine.StartsWith("Grid3D", StringComparison.CurrentCultureIgnoreCase))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_GRID;
            }
            else if (CurElementType != DfdIO.Elements.ElementType.ELEMENT_SYMBOLS && currentLine.Equals("Mesh", StringComparison.CurrentCultureIgnoreCase))
            {
                // 'Mesh' must be the whole line, ignoring case, whereas 'Grid3D' only needs to
                // start it.
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_GRID;
            }

            return currentLine;
        }

        /// <summary>
        /// Advances until ReadLine reports a grid, then collects a 'Layer M' line for the current
        /// layer, the grid's header and every following line up to the next 'Layer M ' line or end
        /// of file. Only the first grid after the current position is returned; if there is none,
        /// the file is read to its end and an empty string comes back.
        /// </summary>
        public string ReadGridData()
        {
            StringBuilder sb = new StringBuilder();

            string dataLine = string.Empty;
            while ((dataLine = this.ReadLine()) != null)
            {
                if (this.CurElementType == Elements.ElementType.ELEMENT_GRID)
                {
                    string curLayer = this.LayerName;
                    sb.AppendLine($"Layer M {curLayer}");
                    // 添加头信息和开始标识
                    sb.AppendLine(dataLine);
                    while ((dataLine = this.ReadLine()) != null)
                    {
                        // The closing 'Layer M ' line is consumed here, but ReadLine has already
                        // copied its name into LayerName.
                        if (dataLine.StartsWith("Layer M "))
                        {
                            break; // 结束循环
                        }
                        sb.AppendLine(dataLine);
                    }
                    break; // 获取到网格后直接结束循环
                }
            }

            // 获取返回的数据
            return sb.ToString();
        }

        /// <summary>
        /// Returns only what earlier reads have not consumed, since it shares the same open reader.
        /// </summary>
        public string ReadToEnd()
        {
            if (reader == null)
            {
                reader = new StreamReader(FileName, Encoding.Default);
            }
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Must be called after ReadLine has returned a 'Pline' header, because it relies on the
        /// already open reader and on the name and layer taken from that header. It reads vertex
        /// lines directly rather than through ReadLine, so CurElementType and the symbol depth are
        /// not updated.
        /// </summary>
        public DfLine ReadLineElement()
        {

            DfLine dfLine = new DfLine();
            dfLine.Layer = LayerName;
            dfLine.Name = currentElementName;

            while (reader.Peek() >= 0)
            {
                currentLine = reader.ReadLine();
                // Lines starting with 'W ' are passed over without ending the line.
                if (currentLine.StartsWith("W "))
                {
                    continue;
                }

                if (currentLine.StartsWith("Layer M "))
                {
                    string layerName = currentLine.Substring(8, currentLine.Length - 8);
                    // A repeated header for the same layer does not end the line. A different
                    // layer is stored and ends it, and because the header is consumed here, the
                    // next ReadLine will not see it.
                    if (LayerName == layerName)
                    {
                        continue;
                    }

                    LayerName = layerName;
                    break;
                }

                string[] values = currentLine.Split(',');
                // Any line with fewer than two comma fields, including the blank separator, ends
                // the line and is consumed; the "C" marker also closes it.
                if (values.Length < 2)
                {
                    if (currentLine == "C")
                    {
                        dfLine.LineType = LineTypeEnum.Close;
                    }
                    break;
                }

                // Only the first two fields are read, with invariant culture; a third field such
                // as a height is ignored, and a non-numeric field throws FormatException.
                dfLine.Points.Add(new DfPoint(Convert.ToDouble(values[0], System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(values[1], System.Globalization.CultureInfo.InvariantCulture)));
            }

            return dfLine;
        }

        /// <summary>
        /// Classifies the next line like ReadLine but without symbol-block or style tracking; it
        /// needs the reader to be open already and returns null at end of file.
        /// </summary>
        private string ReadElement()
        {
            currentLine = reader.ReadLine();
            if (currentLine == null)
            {
                return currentLine;
            }

            if (currentLine.StartsWith("Layer M "))
            {
                LayerName = currentLine.Substring(8, currentLine.Length - 8);
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_NONE;
            }
            if (currentLine.StartsWith("3dPoint ", StringComparison.CurrentCultureIgnoreCase))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_POINT;
                string[] values = currentLine.Substring(8, currentLine.Length - 8).Split(',');
                string[] attribute = values[2].Split(' ');
                currentElementName = attribute[2];
            }
            else if (currentLine.StartsWith("Pline", StringComparison.CurrentCultureIgnoreCase))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_LINE;
                if (currentLine.Length == 5)
                {
                    currentElementName = string.Empty;
                }
                else
                {
                    currentElementName = currentLine.Substring(6, currentLine.Length - 6);
                }
            }
            else if (currentLine.StartsWith("Grid3D", StringComparison.CurrentCultureIgnoreCase))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_GRID;
            }
            else if (currentLine.Equals("Mesh", StringComparison.CurrentCultureIgnoreCase))
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_GRID;
            }
            return currentLine;
        }

        /// <summary>
        /// Opens the file if needed and reads one line, tracking symbol depth. Its marker checks
        /// use IndexOf &gt; 0, so a marker counts only when it does not begin the line.
        /// </summary>
        private string ReadHead()
        {
            if (reader == null)
            {
                reader = new StreamReader(FileName, Encoding.Default);
            }

            currentLine = reader.ReadLine();
            if (currentLine == null)
            {
                return currentLine;
            }

            if (currentLine.StartsWith("New "))
            {
                symbolCount++;
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_SYMBOLS;
            }
            else if (currentLine.StartsWith("EndNew"))
            {
                symbolCount--;
            }

            if (currentLine.IndexOf("HowToViewCurve") > 0 || currentLine.IndexOf("HowToViewPoint") > 0)
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_STYLES;
            }
            if (currentLine.IndexOf("Layer HowToViewCurve") > 0 || currentLine.IndexOf("Layer HowToViewPoint") > 0)
            {
                CurElementType = DfdIO.Elements.ElementType.ELEMENT_NONE;
            }
            if (currentLine.IndexOf(" M ") > 0)
            {
                if (CurElementType == DfdIO.Elements.ElementType.ELEMENT_STYLES || CurElementType == DfdIO.Elements.ElementType.ELEMENT_SYMBOLS)
                {
                }
                else
                {
                    // Takes the text from index 8, the length of the 'Layer M ' prefix.
                    LayerName = currentLine.Substring(8, currentLine.Length - 8);
                }
            }

            return currentLine;
        }
    }
}
