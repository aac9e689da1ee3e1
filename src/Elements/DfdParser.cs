/*
 * Turns lines from an IDfdReader into the symbols, classes, layers and elements of a DfdDocument.
 * ParseCore offers each line to SymbolParser and then to a fixed chain of sub-parsers. Each
 * sub-parser tests the current line against its own pattern and does nothing on a miss. On a hit
 * it may read a whole block with ReadUntil and walk it through a content reader. The sub-parsers
 * share one Parsers hub and remember the last layer, curve view, point view and color they saw,
 * which later elements pick up. A line that ends a block is either pushed back for the outer loop
 * or left only as CurrentLine.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public class DfdParser
    {
        /// <summary>
        /// Creates one instance of each sub-parser and gives each a reference to this hub, so they
        /// can call one another and read each other's Last fields. That state lasts as long as one
        /// DfdParser, for symbols and the main document alike.
        /// </summary>
        class Parsers
        {
            public Parsers()
            {
                SymbolParser = new SymbolParser(this);
                BaseDocumentParser = new BaseDocumentParser(this);
                ClassInfoParser = new ClassInfoParser(this);

                ForwardPropertyParser = new ForwardPropertyParser(this);

                ForwardLayerParser = new ForwardLayerParser(this);

                ElementParser = new ElementParser(this);

                HowToViewCurveParser = new HowToViewCurveParser(this);
                HowtoViewPointParser = new HowtoViewPointParser(this);

                PointParser = new PointParser(this);
                LineParser = new LineParser(this);

                ColorParser = new ColorParser(this);
            }

            internal SymbolParser SymbolParser { get; private set; }
            internal BaseDocumentParser BaseDocumentParser { get; private set; }
            internal ClassInfoParser ClassInfoParser { get; private set; }
            internal ForwardPropertyParser ForwardPropertyParser { get; private set; }
            internal ForwardLayerParser ForwardLayerParser { get; private set; }
            internal ElementParser ElementParser { get; private set; }
            internal HowToViewCurveParser HowToViewCurveParser { get; private set; }
            internal HowtoViewPointParser HowtoViewPointParser { get; private set; }
            internal PointParser PointParser { get; private set; }
            internal LineParser LineParser { get; private set; }
            internal ColorParser ColorParser { get; private set; }
        }

        class SymbolParser
        {
            public static readonly string SymbolEnd = "EndNew";
            public static Regex RegexNew = new Regex(@"New (?<name>\w+)", RegexOptions.Compiled);

            Parsers parsers;

            public SymbolParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public async Task TryParse(DfdDocument doc, IDfdReader reader)
            {
                var match = RegexNew.Match(reader.CurrentLine);
                if (!match.Success)
                {
                    return;
                }
                var name = match.Groups["name"]?.Value ?? string.Empty;
                var symbol = doc.CreateSymbol(name);

                // Captures everything from the New line through the first line starting with
                // "EndNew"; no other keyword stops it, and blank lines are kept. The EndNew line
                // is also pushed back, so the outer loop reads it again, and no parser matches it.
                await reader.ReadUntil(ReadUntilOption.UntilNextKeyword | ReadUntilOption.IncludeKeyword, null, SymbolEnd);
                using var rr = reader.CreateContentReader();
                await TryParseData(symbol, rr);
            }

            async Task TryParseData(DfdSymbol symbol, IDfdReader reader)
            {
                // Sends every block line, the New and EndNew lines included, through the document
                // chain into the symbol. SymbolParser is not part of that chain, so a New line
                // here starts no nested symbol.
                while (!reader.EndOfStream)
                {
                    await reader.ReadLineAsync();
                    await parsers.BaseDocumentParser.TryParse(symbol, reader);
                }
            }
        }

        class BaseDocumentParser
        {
            Parsers parsers;

            public BaseDocumentParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            /// <summary>
            /// All five parsers see the same CurrentLine, except that a parser which reads a block
            /// moves it. A layer block can stop at a non-blank line that does not start with
            /// "Layer". That line is consumed without push-back, so the second
            /// ForwardPropertyParser call and ElementParser are its only chance. A Pline or
            /// HowToViewCurve line right after the layer lines is handled here.
            /// </summary>
            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                await parsers.ClassInfoParser.TryParse(doc, reader);
                await parsers.ForwardPropertyParser.TryParse(doc, reader);
                await parsers.ForwardLayerParser.TryParse(doc, reader);
                await parsers.ForwardPropertyParser.TryParse(doc, reader);
                await parsers.ElementParser.TryParse(doc, reader);
            }
        }

        class ClassInfoParser
        {
            public static Regex RegexName = new Regex(@"(?i)Class (?<name>\w+)", RegexOptions.Compiled);

            Parsers parsers;

            public ClassInfoParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                // Case-insensitive and matched anywhere in the line: "Class Layer" makes sure
                // class "Layer" exists on the document.
                var match = RegexName.Match(reader.CurrentLine);
                if (!match.Success)
                {
                    return Task.CompletedTask;
                }

                var name = match.Groups["name"].Value;
                var cls = doc.FindOrCreateClass(name);

                return Task.CompletedTask;
            }
        }

        class ForwardLayerParser
        {
            /// <summary>
            /// A header such as "Layer M 1" gives class "Layer" and layer "1". Through ShouldBreak,
            /// the same pattern also ends a layer block when the next header appears.
            /// </summary>
            public static Regex RegexName = new Regex(@"(?<class>\w+) M (?<name>\w+)", RegexOptions.Compiled);
            public static Regex RegexStatus = new Regex(@"Layer (?<status>\w+)", RegexOptions.Compiled);

            Parsers parsers;

            public ForwardLayerParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public DfdLayer Last;

            /// <summary>
            /// Before any layer header, elements go to layer "0" of class "Layer", created on
            /// demand. Once Last is set, it is returned whatever document is passed.
            /// </summary>
            public DfdLayer GetLastLayer(DfdBaseDocument doc)
            {
                return Last ?? doc.FindOrCreateClass("Layer").FindOrCreateLayer("0");
            }

            static bool ShouldBreak(string line)
            {
                var matchLayer = RegexName.Match(line);
                return matchLayer.Success;
            }

            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                var match = RegexName.Match(reader.CurrentLine);
                if (!match.Success)
                {
                    //不是以Layer开始
                    return;
                }

                var className = match.Groups["class"].Value;
                var cls = doc.FindOrCreateClass(className);
                DfdLayer layer = cls.FindOrCreateLayer(match.Groups["name"].Value);

                // Keeps the header, every line starting with "Layer", and blank lines. For "Layer
                // M 1", "Layer HowToViewCurve", "Layer M 2", the block holds the first two lines
                // and the third is pushed back. If "Pline" came third instead, it would end the
                // block and remain only as CurrentLine.
                await reader.ReadUntil(ReadUntilOption.UntilNotKeyword, ShouldBreak, "Layer");

                using var rr = reader.CreateContentReader();
                await TryParseData(layer, rr);

                Last = layer;
            }

            async Task TryParseData(DfdLayer layer, IDfdReader reader)
            {
                //始终从第二行开始考虑
                await reader.ReadLineAsync();
                while (!reader.EndOfStream)
                {
                    await reader.ReadLineAsync();
                    // When the word in a "Layer word" line is a view keyword, the line attaches
                    // the last parsed curve or point view. Any other word goes to SetStatus, so
                    // "Layer ViewAndEdit" sets that status and an unknown word throws. Blank lines
                    // match nothing.
                    var match = RegexStatus.Match(reader.CurrentLine);
                    if (match.Success)
                    {
                        var status = match.Groups["status"].Value;

                        if (status == HowToViewCurveParser.Keyword)
                        {
                            if (parsers.HowToViewCurveParser.Last != null)
                            {
                                layer.HowToViewCurves = parsers.HowToViewCurveParser.Last;
                            }
                            continue;
                        }
                        else if (status == HowtoViewPointParser.Keyword)
                        {
                            if (parsers.HowtoViewPointParser.Last != null)
                            {
                                layer.HowToViewPoint = parsers.HowtoViewPointParser.Last;
                            }
                            continue;
                        }
                        layer.SetStatus(status);
                    }
                }
            }
        }
        class ForwardPropertyParser
        {
            Parsers parsers;

            public ForwardPropertyParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                await parsers.HowToViewCurveParser.TryParse(doc, reader);
                await parsers.HowtoViewPointParser.TryParse(doc, reader);

                parsers.ColorParser.TryParse(doc, reader);
            }
        }

        class HowToViewCurveParser
        {
            public static readonly string Keyword = "HowToViewCurve";

            Parsers parsers;

            public HowToViewCurveParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public DfdHowToViewCurve Last;

            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                // The line must equal the keyword exactly, with no extra spaces or text; a line
                // such as "Layer HowToViewCurve" is left to the layer parser.
                if (reader.CurrentLine != Keyword)
                {
                    return;
                }

                // Reads on until a line that starts with a known keyword, which is pushed back;
                // blank lines after the first are kept. A blank first line stops the read at once
                // and is not pushed back. CurrentLine is then blank, so Last is reset and later
                // lines and layers get no curve view.
                await reader.ReadUntil(ReadUntilOption.UntilNextKeyword | ReadUntilOption.BreakWhenFirstLineEmpty, null);

                //读到了一行空行
                if (string.IsNullOrWhiteSpace(reader.CurrentLine))
                {
                    //设置为默认
                    Last = null;
                    return;
                }

                using var rr = reader.CreateContentReader();
                await TryParseData(doc, rr);
            }

            async Task TryParseData(DfdBaseDocument doc, IDfdReader reader)
            {
                await reader.ReadLineAsync(); //首行
                // A new object is made each time, so views already attached to earlier lines or
                // layers keep their properties. Every line after the keyword, blank ones included,
                // becomes a property.
                Last = new DfdHowToViewCurve();
                while (!reader.EndOfStream)
                {
                    var line = await reader.ReadLineAsync();
                    Last.Properties.Add(line);
                }
            }
        }
        class HowtoViewPointParser
        {
            public static readonly string Keyword = "HowToViewPoint";

            Parsers parsers;

            public HowtoViewPointParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            /// <summary>
            /// Follows the same steps as HowToViewCurveParser. Its Last is attached only to layers,
            /// by ForwardLayerParser.
            /// </summary>
            public DfdHowToViewPoint Last { get; set; }

            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                if (reader.CurrentLine != Keyword)
                {
                    return;
                }

                await reader.ReadUntil(ReadUntilOption.UntilNextKeyword | ReadUntilOption.BreakWhenFirstLineEmpty, null);

                //读到了一行空行
                if (string.IsNullOrWhiteSpace(reader.CurrentLine))
                {
                    //设置为默认
                    Last = null;
                    return;
                }
                using var rr = reader.CreateContentReader();
                await TryParseData(doc, rr);
            }

            async Task TryParseData(DfdBaseDocument doc, IDfdReader reader)
            {
                await reader.ReadLineAsync(); //首行
                Last = new DfdHowToViewPoint();
                while (!reader.EndOfStream)
                {
                    var line = await reader.ReadLineAsync();
                    Last.Properties.Add(line);
                }
            }
        }

        class PointParser
        {
            /// <summary>
            /// A "3dPoint x,y,z" record; the style and the name may follow.
            /// </summary>
            static Regex regexData = new Regex($@"3dPoint (?<x>{RegexHelper.Number}),(?<y>{RegexHelper.Number}),(?<z>{RegexHelper.Number})(?: (?<style>\d+))?(?: (?<name>\S+))?", RegexOptions.Compiled);

            Parsers parsers;

            public PointParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                // "3dPoint 1,2.5,-3 4 P1" gives X 1, Y 2.5, Z -3, Style 4 and name "P1". A single
                // all-digit token after the coordinates is taken as the style, so "3dPoint 0,0,0
                // 7" gives Style 7 and an empty name. Coordinates such as .5 or 1e3 do not match,
                // and the line is ignored.
                var m = regexData.Match(reader.CurrentLine);
                if (!m.Success)
                {
                    return;
                }

                var point = parsers.ForwardLayerParser.GetLastLayer(doc).Create3DPoint(m.Groups["name"].Value);
                point.X = Convert.ToDouble(m.Groups["x"].Value, System.Globalization.CultureInfo.InvariantCulture);
                point.Y = Convert.ToDouble(m.Groups["y"].Value, System.Globalization.CultureInfo.InvariantCulture);
                point.Z = Convert.ToDouble(m.Groups["z"].Value, System.Globalization.CultureInfo.InvariantCulture);
                if (m.Groups["style"].Success)
                {
                    point.Style = Convert.ToInt32(m.Groups["style"].Value);
                }

                await Task.CompletedTask;
            }
        }
        class LineParser
        {
            static Regex regexPline = new Regex(@"(?i)Pline(?:\.(?<name>\w+))?", RegexOptions.Compiled);
            static Regex regexData = new Regex($@"(?<x>{RegexHelper.Number}),(?<y>{RegexHelper.Number})", RegexOptions.Compiled);

            Parsers parsers;

            public LineParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                // Case-insensitive and matched anywhere in the line. "Pline.road" names the line
                // "road"; a bare "Pline" gives an empty name, because an unmatched group's Value
                // is empty.
                var match = regexPline.Match(reader.CurrentLine);
                if (!match.Success)
                {
                    return;
                }

                DfdElementLine element = parsers.ForwardLayerParser.GetLastLayer(doc).CreateLine(match.Groups["name"]?.Value ?? string.Empty);
                // For "Pline.a", "1,2", "", "3.5,-4", "abc", "Pline", the line gets points (1,2)
                // and (3.5,-4) and property "abc". The blank line is skipped, and the second
                // "Pline" is pushed back for the outer loop.
                await reader.ReadUntil(ReadUntilOption.UntilNextKeyword, null);

                using var rr = reader.CreateContentReader();
                await TryParseData(element, rr);

                // The most recently parsed curve view and color are attached by reference after
                // the points. When none is set, or the view was reset by a blank line, the line
                // keeps its own values.
                if (parsers.HowToViewCurveParser.Last != null)
                {
                    element.HowToViewCurves = parsers.HowToViewCurveParser.Last;
                }

                if (parsers.ColorParser.Last != null)
                {
                    element.Color = parsers.ColorParser.Last;
                }
            }

            static async Task TryParseData(DfdElementLine element, IDfdReader reader)
            {
                await reader.ReadLineAsync();
                while (!reader.EndOfStream)
                {
                    await reader.ReadLineAsync();
                    // The pair pattern is unanchored, so any line containing "number,number" adds
                    // a point. Only non-blank lines without such a pair become properties.
                    var m = regexData.Match(reader.CurrentLine);
                    if (m.Success)
                    {
                        element.AddPoint(m.Groups["x"].Value, m.Groups["y"].Value);
                    }
                    //处理属性
                    else if (!string.IsNullOrWhiteSpace(reader.CurrentLine))
                    {
                        element.Properties.Add(reader.CurrentLine);
                    }
                }
            }
        }

        class ElementParser
        {
            Parsers parsers;

            public ElementParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public async Task TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                // PointParser takes a 3dPoint record, LineParser a Pline block.
                await parsers.PointParser.TryParse(doc, reader);
                await parsers.LineParser.TryParse(doc, reader);


            }
        }


        class ColorParser
        {
            static Regex RegexValue = new Regex(@"(?i)Color (?<value>\d+)", RegexOptions.Compiled);

            Parsers parsers;

            public ColorParser(Parsers parsers)
            {
                this.parsers = parsers;
            }

            public DfdColor? Last;

            public void TryParse(DfdBaseDocument doc, IDfdReader reader)
            {
                // Any line containing "Color n", in any letter case, replaces Last with a new
                // color given to lines parsed afterwards. Nothing clears it during a parse, and an
                // n beyond the Int32 range throws OverflowException.
                var match = RegexValue.Match(reader.CurrentLine);
                if (!match.Success)
                {
                    return;
                }

                Last = new DfdColor
                {
                    Value = Convert.ToInt32(match.Groups["value"]?.Value)
                };
            }
        }

        Parsers ParsersCore { get; } = new Parsers();

        /// <summary>
        /// Each call builds a fresh DfdParser, so the last layer, views and color never carry over
        /// from an earlier call.
        /// </summary>
        public static async Task Parse(DfdDocument doc, IDfdReader reader)
        {
            DfdParser parser = new DfdParser();
            await parser.ParseCore(doc, reader);
        }

        async Task ParseCore(DfdDocument doc, IDfdReader reader)
        {
            // Lines that no parser matches are dropped. After a symbol block, CurrentLine is its
            // EndNew line, which the document chain ignores.
            while (!reader.EndOfStream)
            {
                await reader.ReadLineAsync();

                await ParsersCore.SymbolParser.TryParse(doc, reader);

                await ParsersCore.BaseDocumentParser.TryParse(doc, reader);
            }
        }       
    }
}
