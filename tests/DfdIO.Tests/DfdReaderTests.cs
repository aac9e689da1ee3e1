/*
 * Exercises DfdReader on a shared drawing that has a hidden symbol block, a layer Strata that
 * appears twice, a child layer Strata\Top, and a Fault layer holding lines and points. It covers
 * layer filtering in its several overloads, layer listing and search, point lookup, parsing that
 * ignores the culture's decimal separator, and rewriting style sections. It also checks that a
 * GB2312 file keeps its encoding.
 */
using System.Text;

namespace DfdIO.Tests;

public class DfdReaderTests
{
    /// <summary>
    /// F1 ends where Pline.F2 starts rather than at a blank line, so F1 has 2 points and F2 has 1;
    /// the lines inside New…EndNew must never appear.
    /// </summary>
    static readonly string[] Drawing = {
        "Version 2022", "New S1", "Layer M Hidden", "Pline.X", "0,0", "1,1", "", "EndNew",
        "Layer M Strata", "Pline.S1", "0,0", "10,0",
        "Layer M Strata\\Top", "Pline.T1", "1,1", "2,2", "C", "", "Pline.T2", "3,3", "4,4", "",
        "Layer M Fault", "Pline.F1", "5,5", "6,6", "Pline.F2", "6,6", "", "3dPoint 1,2,3 0 AW1", "3dPoint 4,5,6 0 W1",
        "Layer M Strata", "Pline.S2", "7,7", "8,8", "" };

    /// <summary>
    /// Each line is shown as layer:name:point count, for example "Strata:S1:2".
    /// </summary>
    static string Names(IEnumerable<DfLine> lines) => string.Join(",", lines.Select(l => $"{l.Layer}:{l.Name}:{l.Points.Count}"));

    [Fact]
    public void ReadsLinesByLayer()
    {
        using var t = new TempFiles();
        var reader = new DfdReader(t.Write("d.dfd", Drawing));

        // With 0, only lines on exactly "Strata" are taken, gathered from both of its blocks; with
        // 1, "Top" selects the child layer Strata\Top.
        Assert.Equal("Strata:S1:2,Strata:S2:2", Names(reader.GetDfdLinesByLayer("Strata", 0)));
        Assert.Equal("Strata\\Top:T1:2,Strata\\Top:T2:2", Names(reader.GetDfdLinesByLayer("Top", 1)));
        // With the flag set, every line from S1 on is returned, across the Top and Fault layers,
        // while the symbol line X is still left out.
        Assert.Equal("S1,T1,T2,F1,F2,S2", string.Join(",", reader.GetDfdLinesByLayer("Strata", 0, true).Select(l => l.Name)));

        Assert.Equal("Strata:S1:2,Strata:S2:2", Names(reader.GetDfdLinesByLayer("Strata")));
        Assert.Equal("Strata\\Top:T1:2,Strata\\Top:T2:2", Names(reader.GetDfdLinesByLayer("Strata\\Top")));
        Assert.Equal("Fault:F1:2,Fault:F2:1", Names(reader.GetDfdLinesByLayer("Fault")));
        // With true, the child layer's lines join Strata's, but Fault's do not.
        Assert.Equal("S1,T1,T2,S2", string.Join(",", reader.GetDfdLinesByLayer("Strata", true).Select(l => l.Name)));
        // A missing file yields null rather than an exception.
        Assert.Null(new DfdReader(t.Path("missing.dfd")).GetDfdLinesByLayer("Strata"));
    }

    [Fact]
    public void ListsAndSearchesLayers()
    {
        using var t = new TempFiles();
        var reader = new DfdReader(t.Write("d.dfd", Drawing));
        // Layers come back sorted and without duplicates, and the Hidden layer inside the symbol
        // block is excluded.
        Assert.Equal(new[] { "Fault", "Strata", "Strata\\Top" }, reader.FindLayers());
        // SearchLayers keeps file order and repeats a layer each time it appears.
        Assert.Equal(new[] { "Strata", "Strata\\Top", "Strata" }, reader.SearchLayers("Str"));
        Assert.Equal(new[] { "Fault" }, DfFormat.SearchChildLayers(string.Join("\n", Drawing), "Fa"));
    }

    [Fact]
    public void FindsPoints()
    {
        using var t = new TempFiles();
        var reader = new DfdReader(t.Write("d.dfd", Drawing));
        // The match is on the whole name, so AW1 is not taken for W1.
        DfPoint w1 = reader.GetPointByName("W1");
        Assert.Equal(("W1", 4.0, 5.0, 6.0), (w1.Name, w1.X, w1.Y, w1.Z));
        DfPoint none = reader.GetPointByName("Q");
        // An unknown name still returns a point, with a null Name and zero coordinates.
        Assert.Equal(((string)null, 0.0), (none.Name, none.X));

        var points = reader.GetPointListFromString(string.Join("\n", Drawing));
        Assert.Equal(new[] { ("AW1", "Fault", 3.0), ("W1", "Fault", 6.0) }, points.Select(p => (p.Name, p.Layer, p.Z)));
        // Text without any 3dPoint line gives null.
        Assert.Null(reader.GetPointListFromString("Version 2022\nW 1"));
    }

    [Fact]
    public void ReadsDotDecimalsUnderACommaCulture()
    {
        using var t = new TempFiles();
        string[] text = { "Layer M A", "Pline.L", "0.5,1", "", "3dPoint 1.5,2,3.5 0 Q" };
        var reader = new DfdReader(t.Write("dot.dfd", text));
        TempFiles.InCulture("de-DE", () =>
        {
            Assert.Equal(0.5, reader.GetDfdLinesByLayer("A")[0].Points[0].X);
            Assert.Equal(0.5, reader.GetDfdLinesByLayer("A", 0)[0].Points[0].X);
            Assert.Equal(0.5, reader.GetLineListFromString(string.Join("\n", text))[0].Points[0].X);
            // GetOneLayerElement returns the first element of layer A, here a line.
            Assert.Equal(0.5, Assert.IsType<DfLine>(reader.GetOneLayerElement(new List<string> { "A" })[0]).Points[0].X);
            Assert.Equal((1.5, 3.5), (reader.GetPointByName("Q").X, reader.GetPointByName("Q").Z));
            Assert.Equal(3.5, reader.GetPointListFromString(string.Join("\n", text))[0].Z);
        });
    }

    [Fact]
    public void TakesOneElementOfEachWantedLayer()
    {
        using var t = new TempFiles();
        // A Well layer is added that holds only a point, so a point element is returned too.
        var reader = new DfdReader(t.Write("d.dfd", Drawing.Append("Layer M Well").Append("3dPoint 7,8,9 0 W9").ToArray()));
        var elements = reader.GetOneLayerElement(new List<string> { "Strata", "Fault", "Well" });
        // The result keeps the order of the requested layer list, with one element for each layer.
        Assert.Equal(new[] { "Strata:S1", "Fault:F1", "Well:W9" }, elements.Select(e => $"{e.Layer}:{e.Name}"));
        Assert.Equal(9.0, Assert.IsType<DfPoint>(elements[2]).Z);
    }

    [Fact]
    public void ReadsAndReplacesStyles()
    {
        using var t = new TempFiles();
        string path = t.Write("s.dfd", "Version 2022", "New S1", "Pline.X", "0,0", "", "EndNew",
            "HowToViewCurve", "_Color", "Layer M Fault", "Layer HowToViewCurve",
            "HowToViewPoint", "FONT", "Layer M Well", "Layer HowToViewPoint",
            "Layer M Fault", "Pline.F1", "1,1", "2,2", "");
        var reader = new DfdReader(path);
        // Line ends are normalized to \n before comparing.
        Assert.Equal("HowToViewCurve\n_Color\nLayer M Fault\nLayer HowToViewCurve\nHowToViewPoint\nFONT\nLayer M Well\nLayer HowToViewPoint\nHowToViewCurve\r\n\r\nHowToViewPoint\n",
            reader.GetLayerStyles().Replace(Environment.NewLine, "\n"));

        // The symbol block and all style sections are replaced by the given text.
        Assert.True(reader.ReplaceStyles(path, "New S2\nCircle\nEndNew", "HowToViewCurve\nNoDraw\nLayer M Fault\nLayer HowToViewCurve"));
        string text = File.ReadAllText(path);
        // A blank line follows the Version line, and the new symbol block comes next.
        Assert.StartsWith("Version 2022" + Environment.NewLine + Environment.NewLine + "New S2", text);
        Assert.DoesNotContain("New S1", text);
        Assert.DoesNotContain("_Color", text);
        Assert.DoesNotContain("FONT", text);
        // The element data after the styles is carried over unchanged, with its \r\n line ends.
        Assert.EndsWith("Layer M Fault" + Environment.NewLine + "Pline.F1\r\n1,1\r\n2,2\r\n\r\n", text);

        // The GB2312 file checks that Chinese layer names survive the rewrite in their own
        // encoding.
        Encoding gb = CodePagesEncodingProvider.Instance.GetEncoding("GB2312");
        string des = t.Path("gb.dfd");
        File.WriteAllText(des, "Version 2022\r\nLayer M 断层\r\nPline.断层线一号\r\n1,1\r\n\r\nLayer M 煤层底板等高线\r\nPline.陷落柱边界\r\n2,2\r\n\r\n", gb);
        // An empty symbol text still lets the styles be replaced.
        Assert.True(reader.ReplaceStyles(des, "", "HowToViewCurve\nNoDraw\nLayer M 断层\nLayer HowToViewCurve"));
        Assert.EndsWith("Layer M 断层" + Environment.NewLine + "Pline.断层线一号\r\n1,1\r\n\r\nLayer M 煤层底板等高线\r\nPline.陷落柱边界\r\n2,2\r\n\r\n", File.ReadAllText(des, gb));
        // A new reader on the rewritten file still decodes the names, so SearchLayers finds the
        // match.
        Assert.Equal(new[] { "煤层底板等高线" }, new DfdReader(des).SearchLayers("煤层"));

        // An unnamed style section ends at its blank line, and skipping stops at the State line.
        string open = t.Write("open.dfd", "Version 2022", "New Sym1", "Version 2022", "Name Sym1", "Layer M 0", "Pline", "0,0", "1,1", "", "EndNew",
            "Class Layer", "Layer M Strata", "Layer ViewAndEdit", "", "HowToViewCurve", "Property 0 0", "Layer M Fault", "Layer HowToViewCurve",
            "HowToViewPoint", "", "State 10", "Color 0", "Layer M Strata", "Pline.S1", "0,0", "5,5", "", "Layer M Wells", "3dPoint 900,1000,14 0 W2");
        // The unnamed style section ends at its blank line. Everything from the State line on must
        // be kept.
        Assert.True(reader.ReplaceStyles(open, "New S2\r\nEndNew", "HowToViewCurve\r\nProperty 9 9\r\nLayer M X\r\nLayer HowToViewCurve"));
        text = File.ReadAllText(open);
        Assert.EndsWith("Layer HowToViewCurve" + Environment.NewLine + Environment.NewLine + "State 10" + Environment.NewLine + "Color 0\r\nLayer M Strata\r\nPline.S1\r\n0,0\r\n5,5\r\n\r\nLayer M Wells\r\n3dPoint 900,1000,14 0 W2\r\n", text);
        Assert.DoesNotContain("Sym1", text);
        Assert.DoesNotContain("Property 0 0", text);
        Assert.DoesNotContain("HowToViewPoint", text);
    }

    [Fact]
    public void ParsesLinesFromTextAndDml()
    {
        var reader = new DfdReader();
        // Passing a layer overrides the layer of every parsed line.
        Assert.Equal("X:S1:2,X:T1:2,X:T2:2,X:F1:2,X:F2:1,X:S2:2", Names(reader.GetLineListFromString(string.Join("\n", Drawing), "X")));
        // Without it, each line keeps the layer it was read under.
        Assert.Equal("Strata\\Top:T1:2", Names(reader.GetLineListFromString(string.Join("\n", Drawing)).Where(l => l.Name == "T1")));

        // Each Data element holds its own drawing text, and the lines from all of them are joined
        // in order.
        var dml = reader.GetLineListFromDmlString("<Root><Data>Layer M A\nPline.L1\n1,2\n3,4\n</Data><Data>Layer M B\nPline.L2\n5,6\n</Data></Root>");
        Assert.Equal("A:L1:2,B:L2:1", Names(dml));
    }
}
