/*
 * Checks the exact text that drawing elements write, that ObjectClone copies every property into a
 * new object, and that Days gives the same entries through its enumerator and its indexer. Most
 * expected strings are built with Lines, so they end in Environment.NewLine. The expected strings
 * for the line element are written out with CRLF.
 */
using System.Drawing;
using static DfdIO.Tests.TempFiles;

namespace DfdIO.Tests;

public class ElementTextTests
{
    [Fact]
    public void ElementsWriteTheirDrawingText()
    {
        // A closed, named line with true writes its layer header, "Pline.L", one line per point, a
        // "C" mark and blank lines.
        var line = new DfLine(new List<DfPoint> { new(1, 2), new(3, 4) }) { Name = "L", Layer = "A", LineType = LineTypeEnum.Close };
        Assert.Equal("Layer M A\r\nPline.L\r\n1,2\r\n3,4\r\nC\r\n\r\n\r\n", line.ToString(true));
        // With Original type, no name and false, the ".L" suffix, the "C" mark and the layer
        // header all drop out.
        line.LineType = LineTypeEnum.Original;
        line.Name = null;
        Assert.Equal("Pline\r\n1,2\r\n3,4\r\n\r\n\r\n", line.ToString(false));
        // A line with no points writes nothing, even when the layer header is asked for.
        Assert.Equal("", new DfLine { Layer = "A" }.ToString(true));
        // German culture uses a comma as the decimal mark, yet 1.5 is still written with a dot, so
        // output does not follow the current culture.
        InCulture("de-DE", () => Assert.Equal("Pline\r\n1.5,2\r\n\r\n\r\n", new DfLine(new List<DfPoint> { new(1.5, 2) }).ToString(false)));

        Assert.Equal(Lines("Layer M A", "3dPoint 1,2,3 0 W1", ""), new DfPoint(1, 2, 3) { Name = "W1", Layer = "A" }.ToString(true));

        var font = new DFFont { Height = 4, Width = 3, DeltX = 1, DeltY = 2, Name = "Arial", BkColor = Color.Blue };
        Assert.Equal(Lines("Font 0 -14 0 400 0 1 0 0 3 2 1 18 Arial\r\nMark 0.0000 0.0000 0.0000\r\nText 4 3 0.0000 1 2\r\nColor 0 16711680"), font.ToString());
        Assert.Equal(Lines("FONT 1,2,3 100\r\n{\r\nHi\r\n}\r\n" + Lines("3 4 0.000000 0 400 0 1 0 0 3 2 1 18 Arial")),
            new DFText(1, 2, 3) { Text = "Hi", Font = font }.ToString());

        var grid = new DFFGrid { Left = 0, Bottom = 0, Right = 100, Top = 50, Text = new DFFont { Height = 10 } };
        Assert.Equal("FGrid\r\n0,0\r\n100,50\r\n1000 1000 4 10 29263\r\n0 0 1 1\r\n5 2313", grid.ToString());
        Assert.Equal("Proportion\r\n1,2\r\n0 0 50 1 1 5 16386", new DFProportion { X = 1, Y = 2, ElementLeng = 50 }.ToString());

        var draw = new DFInsertDraw { Layer = "L", Name = "Sym", Angle = 45, Coordinate = new RectangleF(1, 2, 10, 20), MarkTrueCoordinate = new RectangleF(5, 5, 2, 1) };
        // Each RectangleF is written as two corners, (X, Y) and (X + Width, Y + Height): 1,2 with
        // size 10,20 gives 11,22, and 5,5 with size 2,1 gives 7,6.
        Assert.Equal(Lines("Layer M L", "Draw", "1,2", "11,22", "Sym", "45", "5,5", "7,6"), draw.ToString());

        // A mark writes its content between "New" and "EndNew"; without content it writes an empty
        // string.
        Assert.Equal(Lines("New S", "Circle", "EndNew"), new DFMark { Name = "S", Content = "Circle" }.ToString());
        Assert.Equal("", new DFMark { Name = "S" }.ToString());
    }

    [Fact]
    public void ObjectCloneCopiesEveryProperty()
    {
        var point = new DfPoint(1, 2, 3) { L = 4, Name = "W1", Layer = "A" };
        // The clone must be a separate instance that still carries the coordinates, L, name and
        // layer.
        DfPoint clone = ObjectClone<DfPoint, DfPoint>.CloneFrom(point);
        Assert.NotSame(point, clone);
        Assert.Equal((1.0, 2.0, 3.0, 4, "W1", "A"), (clone.X, clone.Y, clone.Z, clone.L, clone.Name, clone.Layer));
    }

    [Fact]
    public void DaysListsInstalledFontFamilies()
    {
        var days = new Days();
        var names = new List<string>();
        while (days.MoveNext()) names.Add(days.Current);
        Assert.NotEmpty(names);
        // The indexer must give the entries in the same order as the enumerator, and Reset must
        // restart the walk at the first entry.
        Assert.Equal(names, names.Select((_, i) => days[i]));
        days.Reset();
        Assert.True(days.MoveNext());
        Assert.Equal(names[0], days.Current);
    }
}
