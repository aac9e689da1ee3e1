/*
 * Reads a sample drawing into Xy, then checks what was parsed, saves it, reads it back and edits
 * it. The same text is also parsed from a string buffer, and the remaining tests cover XYZ point
 * files, parsing rules for edge cases, and property cloning. Shape flattens lines and points into
 * one string so that two reads can be compared.
 */
using System.Drawing;
using DfdIO.DrawModel;

namespace DfdIO.Tests;

public class XyTests
{
    /// <summary>
    /// The sample covers the header, a symbol, two named styles, loose style blocks, lines with 2
    /// and 3 coordinates, two point forms, a group and a mesh with color sections.
    /// </summary>
    static readonly string[] Drawing = {
        "Version 2022", "Name Map1", "Display", "10,20", "110,70", "Scale", "2 3 0",
        "New S1", "Layer M 0", "Pline.SL", "0,0", "1,1", "", "EndNew",
        "HowToViewCurve", "ValueZ 0.01", "Layer M Fault", "Layer HowToViewCurve",
        "HowToViewCurve", "NoDraw", "",
        "HowToViewPoint", "FONT 1 2", "Layer M Well", "Layer HowToViewPoint",
        "Layer M A", "A HowToViewPoint", "Pline.L1", "1,2", "3,4", "", "Pline.L2", "5,6,7", "8,9,10", "",
        "3dPoint 11,12,13 0 P1", "Point 14,15,16 P2",
        "Group", "0", "Layer M A", "Pline.G1", "0,0", "1,0", "", "EndGroup",
        "Layer M G", "Mesh", "69633 1 0", "zip 100", "AAAA", "_ColorRuler", "R1", "_MeshColor", "C0", "C1", "", "Layer M B" };

    /// <summary>
    /// Lines are shown as layer, name and nodes; points use their own ToString after the layer
    /// name.
    /// </summary>
    static string Shape(Xy xy) => string.Join("|", xy.Elements
        .Where(e => e is DrawerLine || e is DrawerPoint)
        .Select(e => e is DrawerLine l ? $"{l.LayerName}:{l.Name}:{string.Join(";", l.Nodes)}" : $"{e.LayerName}:{e}"));

    [Fact]
    public void ReadsEditsAndWritesDrawing()
    {
        using var t = new TempFiles();
        var xy = new Xy();
        Assert.Equal(1, xy.DfdRead(t.Write("map.dfd", Drawing)));

        Assert.Equal((2022, "Map1"), (xy.Version, xy.Name));
        // The Display corners 10,20 and 110,70 become a rectangle of width 110-10 = 100 and height
        // 70-20 = 50.
        Assert.Equal(new RectangleF(10, 20, 100, 50), xy.DisplayRange);
        Assert.Equal(new SizeF(2, 3), xy.ScaleSize);
        // Layer lines inside the symbol and the style blocks are not drawing layers; A is listed
        // once although it appears several times.
        Assert.Equal(new[] { "A", "G", "B" }, xy.Layers.Select(l => l.Name));
        Assert.Equal("S1", Assert.Single(xy.Symbols).Name);
        Assert.Equal("SL", Assert.IsType<DrawerLine>(xy.Symbols[0].XyDraw.Elements.Single(e => e is DrawerLine)).Name);
        Assert.Equal(new[] { "Fault", "Well" }, xy.Styles.Select(s => s.Name));
        Assert.IsType<CurveProperty>(xy.Styles[0]);
        Assert.Equal("FONT 1 2" + Environment.NewLine, Assert.IsType<PointProperty>(xy.Styles[1]).Content);
        // "Point 14,15,16 P2" is read into the same form as a 3dPoint with angle 0.
        Assert.Equal("A:L1:1,2;3,4|A:L2:5,6,7;8,9,10|A:3dPoint 11,12,13 0 P1|A:3dPoint 14,15,16 0 P2", Shape(xy));

        var curve = xy.Elements.OfType<CurveProperty>().Single();
        var l1 = xy.Elements.OfType<DrawerLine>().First();
        // The line gets its own property object, holding the content of the loose "HowToViewCurve"
        // block before it, rather than that element itself.
        Assert.NotSame(curve, l1.Property);
        Assert.Equal("NoDraw" + Environment.NewLine, l1.Property.Content);
        var group = xy.Elements.OfType<DrawerGroup>().Single();
        Assert.Equal(("A", "G1"), (group.LayerName, group.XyDraw.Elements.OfType<DrawerLine>().Single().Name));
        var mesh = xy.Elements.OfType<DrawerMesh>().Single();
        Assert.Equal(("G", 69633, "1 0", "zip 100"), (mesh.LayerName, mesh.StyleFlag, mesh.OtherStyle, mesh.ZipInfo));

        xy.FilePath = t.Path("saved.dfd");
        // After saving and reading back, shapes, name, range, symbol, group and mesh data match,
        // while the layer list becomes "0", "A", "G".
        Assert.True(xy.Save());
        var saved = new Xy();
        saved.DfdRead(xy.FilePath);
        Assert.Equal(Shape(xy), Shape(saved));
        Assert.Equal(("Map1", new RectangleF(10, 20, 100, 50)), (saved.Name, saved.DisplayRange));
        Assert.Equal("S1", saved.Symbols.Single().Name);
        Assert.Equal("G1", saved.Elements.OfType<DrawerGroup>().Single().XyDraw.Elements.OfType<DrawerLine>().Single().Name);
        var savedMesh = saved.Elements.OfType<DrawerMesh>().Single();
        Assert.Equal(("AAAA", mesh.ColorRuler, mesh.MeshColor), (savedMesh.MeshData.Trim(), savedMesh.ColorRuler, savedMesh.MeshColor));
        Assert.Equal(new[] { "0", "A", "G" }, saved.Layers.Select(l => l.Name));

        var buffer = new Xy();
        buffer.DfdReadBuffer(string.Join(Environment.NewLine, Drawing));
        Assert.Equal(Shape(xy), Shape(buffer));
        Assert.Equal(xy.Styles.Select(s => s.Name), buffer.Styles.Select(s => s.Name));

        DrawerRange range = xy.GetCoordinateRange();
        // The range spans the top-level lines and points, from x 1 to 14 and y 2 to 15; the
        // group's line at 0,0 does not widen it.
        Assert.Equal((1.0, 14.0, 2.0, 15.0), (range.XMin, range.XMax, range.YMin, range.YMax));

        string layerFile = t.Path("layer.dfd");
        // Only the listed layers are written, each layer name given the prefix; the mesh on layer
        // G is left out.
        Assert.True(xy.SaveLayerTo(new List<string> { "A" }, layerFile, "P_"));
        string layerText = File.ReadAllText(layerFile);
        Assert.StartsWith("Layer M P_A", layerText);
        Assert.Contains("Pline.L2", layerText);
        Assert.DoesNotContain("Mesh", layerText);

        Assert.StartsWith("Version 2022" + Environment.NewLine + "New S1", xy.SymbolsToDfdString());
        Assert.Contains("Layer M Well" + Environment.NewLine + "Layer HowToViewPoint", xy.LegentToDfdString());

        xy.RenameLayer("A", "C");
        // RenameElement finds the line by its node coordinates, renames it, moves it to layer D
        // and returns the old and new names.
        var renamed = xy.RenameElement(l1.Nodes.Select(n => new DrawerLineNode(n.X, n.Y)).ToList(), "N1", "D");
        Assert.Equal(new KeyValuePair<string, string>("L1", "N1"), Assert.Single(renamed));
        Assert.Equal(("D", "N1"), (l1.LayerName, l1.Name));
        // Removing layer C leaves only the moved line among the lines and points.
        xy.RemoveLayersData(new List<string> { "C" });
        Assert.Equal("D:N1:1,2;3,4", Shape(xy));

        xy.AddElements(new List<DrawerElementBase> { new DrawerPoint { X = 1, Y = 1, LayerName = "E", Name = "Q" } });
        // A new point is written after its layer line, with a Z of 0 and an angle of 0.
        Assert.Contains("Layer M E" + Environment.NewLine + "3dPoint 1,1,0 0 Q", xy.ToDfdString());
    }

    [Fact]
    public void ReadsOnlyThreeNumberLinesOfXyzFile()
    {
        using var t = new TempFiles();
        var xy = new Xy();
        // Only lines holding three numbers become points, and the return value is that count; a
        // missing file returns 0.
        Assert.Equal(2, xy.DfdRead(t.Write("p.XYZ", "1,2,3", "a,b,c", "4,5", "6.5,-7,8e1")));
        var points = xy.Elements.Cast<DrawerXyz>().Select(p => (p.X, p.Y, p.Z));
        Assert.Equal(new[] { (1.0, 2.0, 3.0), (6.5, -7.0, 80.0) }, points);
        Assert.Equal(0, new Xy().DfdRead(t.Path("missing.dfd")));
    }

    [Fact]
    public void ScanningRulesOfTheReader()
    {
        var xy = new Xy();
        // A scale with a zero part falls back to 1,1. A 3dPoint with no angle gets 0 and no name
        // gives null, while "Point 7,8 9 Q" yields Z 0, angle 0 and no name.
        xy.DfdReadBuffer(string.Join(Environment.NewLine, "Version 2010", "Scale", "0 5", "Layer M A", "3dPoint 1,2,3 45", "3dPoint 4,5,6", "Point 7,8 9 Q", "HowToViewCurve", "NoDraw 1"));
        Assert.Equal(2010, xy.Version);
        Assert.Equal(new SizeF(1, 1), xy.ScaleSize);
        var points = xy.Elements.OfType<DrawerPoint>().Select(p => (p.X, p.Y, p.Z, p.Angle, p.Name)).ToArray();
        Assert.Equal(new[] { (1.0, 2.0, 3.0, 45.0, (string)null), (4.0, 5.0, 6.0, 0.0, null), (7.0, 8.0, 0.0, 0.0, null) }, points);
        // A style block at the end of the buffer still keeps its content line.
        Assert.Equal("NoDraw 1" + Environment.NewLine, xy.Elements.OfType<CurveProperty>().Single().Content);
        TempFiles.InCulture("de-DE", () =>
        {
            var dotted = new Xy();
            // Under German culture, width and coordinates with dots still parse as 0.5 and 1.5.
            dotted.DfdReadBuffer(string.Join(Environment.NewLine, "Pline.L", "W 0.5", "1.5,2", ""));
            DrawerLine line = dotted.Elements.OfType<DrawerLine>().Single();
            Assert.Equal((0.5, 1.5), (line.Width, line.Nodes[0].X));
        });
    }

    [Fact]
    public void PropertiesCloneIntoNewObjects()
    {
        var point = new PointProperty(new Xy()) { Name = "Well", Content = "FONT" + Environment.NewLine };
        // Clone returns a new PointProperty. Its text wraps the content between the style header
        // and a layer line built from the name.
        var clone = Assert.IsType<PointProperty>(point.Clone());
        Assert.NotSame(point, clone);
        Assert.Equal(("Well", "FONT" + Environment.NewLine), (clone.Name, clone.Content));
        Assert.Equal("HowToViewPoint" + Environment.NewLine + "FONT" + Environment.NewLine + "Layer M Well" + Environment.NewLine + "Layer HowToViewPoint", clone.ToString());
    }
}
