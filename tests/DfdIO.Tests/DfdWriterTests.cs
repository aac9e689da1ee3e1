/*
 * Writes drawing text through DfdWriter and DfFormat and compares it with the exact text expected.
 * The first test calls the writer's methods on one file in sequence and checks the accumulated
 * result. The others cover writing points from tables and to streams, and the static DfFormat
 * conversions of lines, points, fonts and point rows.
 */
using System.Data;
using System.Drawing;
using System.Text;
using static DfdIO.Tests.TempFiles;

namespace DfdIO.Tests;

public class DfdWriterTests
{
    /// <summary>
    /// Every column is a string column, so numbers in these tables are stored as text.
    /// </summary>
    static DataTable Table(params string[] columns)
    {
        var table = new DataTable();
        foreach (string c in columns) table.Columns.Add(c);
        return table;
    }

    [Fact]
    public void WritesDrawingFile()
    {
        using var t = new TempFiles();
        var writer = new DfdWriter(t.Path("w.dfd"));
        var points = new List<DfPoint> { new DfPoint(1, 2, 3) { Name = "W1", Layer = "P" } };

        writer.WriteHead(false);
        writer.WriteDfdLine(new List<DfLine> { new DfLine(new List<DfPoint> { new(1, 2), new(3, 4) }) { Name = "L1", Layer = "A" } }, true);
        // From here on, each write is added to the file, and the expected text lists every write
        // in call order.
        writer.Append = true;
        // The six indexes map name, x, y, z, the extra number and the layer; for example,
        // "5,6,7,0" is x,y,z followed by the 0 column.
        writer.WriteDfdLine("L2,5,6,7,0,B\nL2,8,9,10,0,B", 0, 1, 2, 3, 4, 5);
        writer.WriteDfdPoint(points, true);
        writer.WriteDfdPoint("P1,1,2", PointDataFormat.NameXY);
        writer.WriteDfdPoint("P2,1,2,3,4,Q", PointDataFormat.NameXYZLL);
        // A grid reference is written as a Layer line, a blank line and Grid3D with the file name.
        writer.WriteDfg("g.dfg", "G", true);
        writer.WriteData("Pline.D", true);
        writer.WriteFile("FILE\n");
        writer.WriteLine("LINE");
        // The frame is written first with its default spacing and then with explicit spacing,
        // giving different grid counts.
        writer.WriteFrame("F", 0, 0, 1000, 500, true);
        writer.WriteFrame("F", 0, 0, 1000, 500, true, 100, 25, 3);
        writer.WriteProportion("S", 0, 0, 1000, 500, 5000, 4, true);
        writer.WriteProportion("S", 0, 0, 1000, 500, 5000, 4, true, 30);
        writer.WriteTitle("T", 0, 0, 1000, 500, "Map", true);
        writer.WriteTitle("T", 0, 0, 1000, 500, "Map", true, 20, 15);
        // The ruler is only checked by its layer name and by its closing polyline.
        writer.WriteRuler(0, 0, 1000, 500, "Map", false, true);

        string expected = Lines("Version 2022", "Layer M A", "Pline.L1", "1,2", "3,4", "",
            "", "Layer M B", "Pline.L2", "5,6,7,0", "8,9,10,0",
            "Layer M P", "3dPoint 1,2,3 0 W1", "Layer M 0", "3dPoint 1,2,0 0 P1", "Layer M Q", "3dPoint 1,2,3 4 P2",
            "Layer M G", "", "Grid3D g.dfg", "", "Pline.D") + "FILE\n" + Lines("LINE",
            "Layer M F\r\nFGrid\r\n-10,-5\r\n1010,505\r\n167 84 8 20 29263\r\n0 0 1 1\r\n10 2309 ",
            "Layer M F\r\nFGrid\r\n-10,-5\r\n1022,505\r\n100 100 10 25 29263\r\n0 0 1 1\r\n3 2309 ",
            "Layer M S\r\nProportion\r\n400,540\r\n0 0 50 1 1 4 16386 1\r\n",
            "Layer M S\r\nProportion\r\n400,530\r\n0 0 50 1 1 4 16386 1\r\n",
            "Layer M T\r\nFONT 500.00,655.00,0.00000000 98\r\n{\r\nMap\r\n}\r\n40.00 100.00 0.000000 0 400 0 0 0 1 0 16 0 0 Times New Roman\r\n",
            "Layer M T\r\nFONT 500.00,515.00,0.00000000 74\r\n{\r\nMap\r\n}\r\n8.00 20.00 0.000000 0 400 0 0 0 1 0 16 0 0 Times New Roman\r\n") + "Layer M ";
        string text = File.ReadAllText(writer.FileName);
        Assert.StartsWith(expected, text);
        Assert.Contains("Layer M 刻度尺", text);
        Assert.EndsWith(Lines("\r\nPline\r\n0,100\r\n0,0\r\n1000,0\r\n1000,600"), text);
        // GetStrDfdPoints returns the same text as WriteDfdPoint without touching the file.
        Assert.Equal(Lines("Layer M P", "3dPoint 1,2,3 0 W1"), writer.GetStrDfdPoints(points));

        // A larger extent raises the grid counts and spacings compared with the 1000 × 500 frame.
        var big = new DfdWriter(t.Path("big.dfd"));
        big.WriteFrame("F", 0, 0, 50000, 50000, false);
        Assert.Contains("8334 8334 100 250 29263", File.ReadAllText(big.FileName));
    }

    [Fact]
    public void WritesPointsOfTableAndToStreams()
    {
        using var t = new TempFiles();
        var writer = new DfdWriter(t.Path("table.dfd"));
        DataTable table = Table("name", "x", "y", "layer");
        table.Rows.Add("P1", "1", "2", "Q");
        // A -1 index means the column is absent; with no layer column, no Layer line is written at
        // all.
        writer.WriteDfdPoint(table, 0, 1, 2, -1, -1, -1);
        Assert.Equal(Lines("3dPoint 1,2,0 0 P1"), File.ReadAllText(writer.FileName));
        // The file holds only the new text because Append is left unset, so the earlier content is
        // replaced.
        writer.WriteDfdPoint(table, 0, 1, 2, -1, -1, 3);
        Assert.Equal(Lines("Layer M Q", "3dPoint 1,2,0 0 P1"), File.ReadAllText(writer.FileName));

        var stream = new MemoryStream();
        writer.WriteData("Pline.S", stream);
        // The stream gets the text as UTF-8 with no line end added.
        Assert.Equal("Pline.S", Encoding.UTF8.GetString(stream.ToArray()));

        stream = new MemoryStream();
        var draw = new DFInsertDraw { Layer = "L", Name = "Sym", Angle = 45, Coordinate = new RectangleF(1, 2, 10, 20) };
        writer.WriteDfInsertDraw(draw, stream);
        // The second corner is the first plus the size: 1 + 10 = 11 and 2 + 20 = 22.
        Assert.Equal(Lines("Layer M L", "Draw", "1,2", "11,22", "Sym", "45", "0,0", "30,4"), Encoding.UTF8.GetString(stream.ToArray()));
    }

    [Fact]
    public void DfFormatWritesAndConvertsText()
    {
        // The second line contains a null point and the third has no points, to check how each is
        // written.
        var lines = new List<DfLine> {
            new(new List<DfPoint> { new(1, 2), new(3, 4) }) { Name = "L1", Layer = "A" },
            new(new List<DfPoint> { new(5, 6), null }) { Name = "L2", Layer = "A" },
            new() { Name = "L3", Layer = "0" } };
        string lineText = Lines("Layer M A", "Pline.L1", "1,2", "3,4", "", "Pline.L2", "5,6", "", "Layer M 0", "Pline.L3", "");
        // The null point is skipped, a Layer line appears only when the layer changes, and the
        // empty L3 still gets its Pline line and blank.
        Assert.Equal(lineText, DfFormat.DflineToString(lines));
        Assert.Equal(lineText, DfFormat.GetStringFromLine(lines));
        // Under de-DE, 1.5 is still written with a dot, and an empty name leaves "Pline." alone.
        InCulture("de-DE", () => Assert.Equal(Lines("Pline.", "1.5,2", ""), DfFormat.DflineToString(new List<DfLine> { new(new List<DfPoint> { new(1.5, 2) }) { Layer = "0" } })));

        var points = new[] { new DfPoint(1, 2) { Name = "P1", Layer = "0" }, new DfPoint(3, 4) { Name = "P2", Layer = "B" }, new DfPoint(5, 6) { Name = "P3", Layer = "" } };
        // The first point, on layer "0", gets no Layer line, while P3, with an empty layer, is
        // written under "Layer M 0".
        string pointText = "3dPoint 1,2,0 0 P1\r\nLayer M B\r\n3dPoint 3,4,0 0 P2\r\nLayer M 0\r\n3dPoint 5,6,0 0 P3\r\n";
        Assert.Equal(pointText, DfFormat.GetStringFromPoint(points));
        Assert.Equal(pointText, DfFormat.GetStringFromPoint(points.ToList()));

        string made = DfFormat.MakeLine(new[] { new DfPoint(1, 2), null, new DfPoint(3, 4) }, "M1", "C");
        // Null points are dropped, the "C" line follows the points, and the block ends with a
        // blank line.
        Assert.Equal("Layer M M1\r\nPline\r\n1,2\r\n3,4\r\nC\r\n\r\n", made);
        // Of the two joined blocks, only the one on layer M1 is returned.
        DfLine read = Assert.Single(DfFormat.GetLineListFromString(made + made.Replace("M1", "M2"), "M1", 0, false));
        Assert.Equal(("", "M1", 2), (read.Name, read.Layer, read.Points.Count));
        Assert.Empty(DfFormat.GetLineListFromString("Version 2022\n\n", "M1", 0, false));

        // The empty field between "Well A" and "B" is dropped, and the trailing space of "B " is
        // removed.
        Assert.Equal(Lines("Layer M L", "FONT 25,20,0.00000000 148", "{", "Well A", "B", "}", "4.200000 11.000000 0.000000 0 400 0 0 0 0 3 2 1 2 宋体"),
            DfFormat.ToDfdFont("10,20,Well A,,B ", "L"));

        Assert.Equal(Lines("Layer M 0", "3dPoint 1,2,0 0 P1"), DfFormat.ToDfdPoint("P1,1,2", 0, 1, 2));
        Assert.Equal(Lines("Layer M L", "3dPoint 1,2,5 7 P1", "3dPoint 3,4,6 8 P2"), DfFormat.ToDfdPoint("P1,1,2,5,7,L\nP2,3,4,6,8,L", 0, 1, 2, 3, 4, 5));
        DataTable table = Table("name", "x", "y", "layer");
        table.Rows.Add("P1", "1", "2", "Q");
        table.Rows.Add("P2", "3", "4", "Q");
        // Here a missing layer column gives "Layer M 0", unlike WriteDfdPoint, which writes no
        // Layer line.
        Assert.Equal(Lines("Layer M 0", "3dPoint 1,2,0 0 P1", "3dPoint 3,4,0 0 P2"), DfFormat.ToDfdPoint(table, 0, 1, 2, -1, -1, -1));
        Assert.Equal(Lines("Layer M Q", "3dPoint 1,2,0 0 P1", "3dPoint 3,4,0 0 P2"), DfFormat.ToDfdPoint(table, 0, 1, 2, -1, -1, 3));
    }
}
