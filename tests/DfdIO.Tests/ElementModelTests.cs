/*
 * Parses drawing text into the DfdDocument model of classes, layers, styles, lines, points and
 * symbols. It saves the model and parses it back, builds a document in code and writes it out, and
 * checks the DfdStringReader rules the parser depends on. One test writes from a thread whose
 * synchronization context never runs posted work. Writing must still finish there.
 */
using System.Drawing;
using System.Globalization;
using System.Text;
using DfdIO.Elements;

namespace DfdIO.Tests;

public class ElementModelTests
{
    /// <summary>
    /// The fixture has a symbol S1 with its own Class section, a Class section setting the status
    /// of A and B, and a HowToViewCurve style for A. Layer A holds a colored line and two points,
    /// and layer B holds points on both sides of a line.
    /// </summary>
    static readonly string[] Drawing = {
        "Version 2022", "New S1", "Version 2010", "Name S1", "Class Layer", "", "Layer M 0", "Pline.SL", "0,0", "1,1", "", "EndNew",
        "Class Layer", "Layer M A", "Layer ViewAndEdit", "Layer M B", "Layer ViewNotEdit", "",
        "HowToViewCurve", "_Color", "ValueZ 0.01", "Layer M A", "Layer HowToViewCurve", "Color 255",
        "Layer M A", "Pline.L1", "1,2", "3,4", "Dash", "", "3dPoint 5,6,7 3 W1", "3dPoint 8,9,10", "",
        "Layer M B", "3dPoint 9.5,10,11 0 P1", "Pline.L2", "5.5,6", "7,8", "3dPoint 12,13,14 0 P3" };

    /// <summary>
    /// Invariant formatting keeps the expected strings the same whatever the current culture.
    /// </summary>
    static string Lines(DfdLayer layer) => string.Join("|", layer.Elements.OfType<DfdElementLine>()
        .Select(l => $"{l.Name}:{string.Join(";", l.Points.Select(p => FormattableString.Invariant($"{p.X},{p.Y}")))}:{string.Join(";", l.Properties)}"));

    static string Points(DfdLayer layer) => string.Join("|", layer.Elements.OfType<DfdElement3DPoint>()
        .Select(p => FormattableString.Invariant($"{p.Name}:{p.X},{p.Y},{p.Z}:{p.Style}")));

    static void AssertSymbol(DfdDocument doc)
    {
        DfdSymbol symbol = Assert.Single(doc.Symbols);
        Assert.Equal("S1", symbol.Name);
        Assert.Equal("SL:0,0;1,1:", Lines(symbol.FindOrCreateClass("Layer").FindOrCreateLayer("0")));
    }

    [Fact]
    public async Task ParsesDrawingIntoElementModel()
    {
        using var t = new TempFiles();
        DfdDocument doc = await DfdDocument.ParseAsync(t.Write("doc.dfd", Drawing));

        DfdClass cls = Assert.Single(doc.Classes);
        Assert.Equal("Layer", cls.Name);
        Assert.Equal(new[] { ("A", LayerStatus.ViewAndEdit), ("B", LayerStatus.ViewNotEdit) }, cls.Layers.Select(l => (l.Name, l.Status)));
        DfdLayer a = cls.Layers[0], b = cls.Layers[1];
        // The style lines listed before "Layer M A" belong to layer A's curve style.
        Assert.Equal(new[] { "_Color", "ValueZ 0.01" }, a.HowToViewCurves.Properties);
        Assert.Equal("L1:1,2;3,4:Dash", Lines(a));
        Assert.Equal("L2:5.5,6;7,8:", Lines(b));
        DfdElementLine l1 = a.FindLineByName("L1");
        // The "Color 255" line before the layer's elements gives L1 its color.
        Assert.Equal(255, l1.Color.Value);
        // The line shares its layer's style object rather than holding a copy.
        Assert.Same(a.HowToViewCurves, l1.HowToViewCurves);
        // A 3dPoint with no style or name gets an empty name and style 0.
        Assert.Equal("W1:5,6,7:3|:8,9,10:0", Points(a));
        Assert.Equal("P1:9.5,10,11:0|P3:12,13,14:0", Points(b));
        AssertSymbol(doc);
    }

    [Fact]
    public async Task SavedDocumentParsesBackToTheSameLayers()
    {
        // Saving under a comma-decimal culture checks that 5.5 and 9.5 are written with dots and
        // read back unchanged.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        using var t = new TempFiles();
        DfdDocument doc = await DfdDocument.ParseAsync(t.Write("doc.dfd", Drawing));
        string saved = t.Path("saved.dfd");
        await doc.SaveAsync(saved);

        DfdDocument again = await DfdDocument.ParseAsync(saved);
        DfdClass cls = Assert.Single(again.Classes);
        Assert.Equal(new[] { "A", "B" }, cls.Layers.Select(l => l.Name));
        Assert.Equal("L1:1,2;3,4:Dash", Lines(cls.Layers[0]));
        Assert.Equal("L2:5.5,6;7,8:", Lines(cls.Layers[1]));
        Assert.Equal("W1:5,6,7:3|:8,9,10:0", Points(cls.Layers[0]));
        Assert.Equal("P1:9.5,10,11:0|P3:12,13,14:0", Points(cls.Layers[1]));
        Assert.Equal(255, cls.Layers[0].FindLineByName("L1").Color.Value);
        AssertSymbol(again);
    }

    [Fact]
    public void BuildsDocumentInCodeAndWritesIt()
    {
        var doc = new DfdDocument();
        DfdLayer layer = doc.FindOrCreateClass("Layer").FindOrCreateLayer("A");
        // FindOrCreate returns the existing class and layer on the second call.
        Assert.Same(layer, doc.FindOrCreateClass("Layer").FindOrCreateLayer("A"));
        layer.SetStatus("ViewNotEdit");

        DfdElementLine line = layer.CreateLine("L1");
        line.AddPoint(0, 0);
        // Coordinates given as strings are accepted too.
        line.AddPoint("1", "0");
        line.AddPoint(1, 1);
        // AutoClose makes the writer repeat the first point at the end, which is the closing "0,0"
        // in the expected text.
        line.AutoClose = true;
        // Red is written as "Color 255", with the red component in the low byte.
        line.SetColor(Color.Red);
        layer.Create3DPoint("W1").SetPoint(5, 6);
        DfdElementProportion proportion = layer.CreateProportion();
        proportion.X = 10;
        proportion.Y = 20;
        proportion.Scale = 5000;
        proportion.Count = 4;
        proportion.AlignHorizion = TextStyleFlags.AlignRight;
        proportion.DisplayStyle = ProportionStyle.StyleSimple;
        Assert.Same(line, layer.FindLineByName("L1"));
        Assert.Null(layer.FindLineByName("L2"));

        var grid = new DfdElementFGrid(layer) { XMin = 0, YMin = 0, XMax = 100, YMax = 50, StepX = 10, StepY = 5, Style = 3 };
        layer.Elements.Add(grid);

        var ms = new MemoryStream();
        using (var writer = new DfdStreamWriter(ms))
        {
            writer.WriteDocument(doc);
        }
        string expected = string.Join(Environment.NewLine, "Version 2010", "Class Layer", "",
            "Layer M A", "Layer ViewNotEdit", "", "Layer M A",
            "Color 255", "Pline.L1", "0,0", "1,0", "1,1", "0,0", "",
            "3dPoint 5,6,0 0 W1",
            "Proportion", "10,20", "0 0 5000 1 1 4 4100 1", "",
            "FGrid", "0,0", "100,50", "10,5 40 100 3", "0 0 1 1", "50 2309", "",
            "", "Layer M A", "", "");
        Assert.Equal(expected, Encoding.ASCII.GetString(ms.ToArray()));

        using var t = new TempFiles();
        // The 5000 extra points make the write long. The context on the thread never runs posted
        // continuations, so the write must not wait on it. The 30-second join catches a hang.
        for (int i = 0; i < 5000; i++) line.AddPoint(i, i);
        var ui = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new BlockedContext());
            using var file = new DfdStreamWriter(t.Path("ui.dfd"));
            file.WriteDocument(doc);
        }) { IsBackground = true };
        ui.Start();
        Assert.True(ui.Join(TimeSpan.FromSeconds(30)));
    }

    /// <summary>A context that never runs what is posted to it, as a UI thread that is waiting.</summary>
    class BlockedContext : SynchronizationContext
    {
        /// <summary>
        /// Posted callbacks are dropped, so anything that waits for them never resumes.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) { }
    }

    [Fact]
    public async Task ReaderRulesTheParserRestsOn()
    {
        var reader = new DfdStringReader("Pline.A\n1,2\nLayer M B\nrest");
        await reader.ReadLineAsync();
        // Reading until the next keyword stops at the Layer line, and the next ReadLineAsync
        // returns that line again.
        await reader.ReadUntil(ReadUntilOption.UntilNextKeyword | ReadUntilOption.IncludeKeyword, null);
        Assert.Equal("Layer M B", await reader.ReadLineAsync());
        // With IncludeKeyword, the content reader yields everything from the starting line through
        // the keyword line.
        using (var block = reader.CreateContentReader())
        {
            var got = new List<string>();
            while (!block.EndOfStream) got.Add(await block.ReadLineAsync());
            Assert.Equal(new[] { "Pline.A", "1,2", "Layer M B" }, got);
        }

        reader = new DfdStringReader("HowToViewCurve\n\nColor 1");
        await reader.ReadLineAsync();
        // The blank line right after the header ends the read at once and becomes CurrentLine.
        await reader.ReadUntil(ReadUntilOption.UntilNextKeyword | ReadUntilOption.BreakWhenFirstLineEmpty, null);
        Assert.Equal("", reader.CurrentLine);
        Assert.Equal("Color 1", await reader.ReadLineAsync());

        reader = new DfdStringReader("Layer M A\nLayer ViewAndEdit\nLayer M B\nPline");
        await reader.ReadLineAsync();
        await reader.ReadUntil(ReadUntilOption.UntilNotKeyword, l => l.Contains(" M "), "Layer");
        Assert.Equal("Layer M B", await reader.ReadLineAsync());
        Assert.Equal(3, reader.LineNumber);

        var layer = new DfdDocument().FindOrCreateClass("Layer").FindOrCreateLayer("A");
        // A status name that is not known raises ArgumentException.
        Assert.Throws<ArgumentException>(() => layer.SetStatus("Hidden"));
    }
}
