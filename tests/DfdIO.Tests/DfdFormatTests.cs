/*
 * Checks DfdFormat in both directions. It turns comma- or space-separated rows into drawing text,
 * for points and for lines grouped by name. It parses drawing text back into line and point lists,
 * skipping the symbol block. It builds the same lists from raw rows and from a DataTable.
 */
using System.Data;
using static DfdIO.Tests.TempFiles;

namespace DfdIO.Tests;

public class DfdFormatTests
{
    [Fact]
    public void ConvertsRowsToDrawingTextAndParsesIt()
    {
        var format = new DfdFormat();
        // With the default format, a row is name,x,y; the layer falls back to "0" and Z to 0.
        Assert.Equal(Lines("Layer M 0", "3dPoint 1,2,0 0 P1"), format.DataToDfdString("P1,1,2"));
        // NameXYZLL reads name,x,y,z, then the number written after the coordinates (7), then the
        // layer.
        Assert.Equal(Lines("Layer M L1", "3dPoint 1,2,3 7 P1"), format.DataToDfdString("P1,1,2,3,7,L1", PointDataFormat.NameXYZLL));

        // Consecutive rows with the same name become one Pline block, and a blank line precedes
        // each block.
        Assert.Equal(Lines("Layer M 0", "", "Pline.A", "1,2", "3,4", "", "Pline.B", "5,6"),
            format.DataToDfdString("A,1,2\nA,3,4\nB,5,6", new[] { ',' }));
        // The rows up to and including "@" produce no output, and the double space in "1  2" still
        // splits into two fields.
        Assert.Equal(Lines("Layer M F", "", "Pline.A", "1,2", "3,4"),
            format.DataToDfdString("!style\nW 2\n@\n1  2 A\n3 4 A", new[] { ' ' }, "F", LineDataFormat.XYName));

        string text = Lines("Version 2022", "New S1", "Layer M Inner", "Pline.X", "0,0", "", "3dPoint 9,9,9 0 X", "EndNew",
            "Layer M A", "Pline.L1", "1,2", "Pline.L0", "3,4,5", "", "3dPoint 6,7,8 0 P1", "Layer M B", "Pline", "9,10", "", "3dPoint 1,1,1 0 P2");
        var lines = format.GetLineList(text);
        // A bare "Pline" gives an empty name, "3,4,5" supplies Z = 5, and the line X inside
        // New…EndNew is not returned.
        Assert.Equal(new[] { ("L1", "A", 1), ("L0", "A", 1), ("", "B", 1) }, lines.Select(l => (l.Name, l.Layer, l.Points.Count)));
        Assert.Equal(5.0, lines[1].Points[0].Z);
        var points = format.GetPointList(text);
        Assert.Equal(new[] { ("P1", "A", 6.0, 7.0, 8.0), ("P2", "B", 1.0, 1.0, 1.0) }, points.Select(p => (p.Name, p.Layer, p.X, p.Y, p.Z)));

        // Text with no elements gives an empty line list but a null point list.
        Assert.Empty(format.GetLineList("Version 2022"));
        Assert.Null(format.GetPointList("Version 2022"));
        // A dot decimal is still read as 1.5 under a comma-decimal culture.
        InCulture("de-DE", () => Assert.Equal(1.5, format.GetLineList("Layer M A\nPline\n1.5,2\n")[0].Points[0].X));
    }

    [Fact]
    public void BuildsLinesAndPointsFromDatabaseRows()
    {
        var format = new DfdFormat();
        var table = new DataTable();
        table.Columns.Add("name");
        table.Columns.Add("x", typeof(double));
        table.Columns.Add("y", typeof(double));
        foreach (var row in new object[][] { new object[] { "A", 1, 2 }, new object[] { "A", 3, 4 }, new object[] { "B", 5, 6 } })
            table.Rows.Add(row);

        // The text rows and the table rows must give identical lines: A with two points and B with
        // one, both on layer "0".
        foreach (var lines in new[] { format.GetLineListFromData("A,1,2\nA,3,4\nB,5,6"), format.GetLineListFromData(table) })
        {
            Assert.Equal(new[] { ("A", "0", 2), ("B", "0", 1) }, lines.Select(l => (l.Name, l.Layer, l.Points.Count)));
            Assert.Equal((3.0, 4.0), (lines[0].Points[1].X, lines[0].Points[1].Y));
        }

        // The same table is reused for points by dropping row B and renaming the others.
        table.Rows.RemoveAt(2);
        table.Rows[0][0] = "P1";
        table.Rows[1][0] = "P2";
        foreach (var points in new[] { format.GetPointListFromData("P1,1,2\nP2,3,4"), format.GetPointListFromData(table) })
        {
            Assert.Equal(new[] { ("P1", 1.0, 2.0, "0"), ("P2", 3.0, 4.0, "0") }, points.Select(p => (p.Name, p.X, p.Y, p.Layer)));
        }
    }
}
