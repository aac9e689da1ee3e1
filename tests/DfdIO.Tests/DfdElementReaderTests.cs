/*
 * Walks a drawing file line by line with DfdElementReader and records, for each line, the element
 * type and layer the reader reports. The file mixes a symbol block, a style section, two line
 * layers and a grid layer. Midway through, it reads one line element in a comma-decimal culture.
 * After EndReader, it checks that the grid block and the remaining text can still be read from the
 * same reader.
 */
using DfdIO.Elements;

namespace DfdIO.Tests;

public class DfdElementReaderTests
{
    [Fact]
    public void WalksDrawingFileElementByElement()
    {
        using var t = new TempFiles();
        // The layout is a New/EndNew symbol block, a HowToViewCurve section, layer A with a closed
        // line and a point, layer G holding a mesh block, and layer B.
        string dfd = t.Write("w.dfd", new[] {
            "Version 2022", "New S1", "Layer M Inner", "Pline.X", "1,1", "EndNew",
            "HowToViewCurve", "", "Layer M A", "Pline.L1", "1,2", "3.5,4", "C", "",
            "3dPoint 5,6,7 0 P1", "Layer M G" }.Concat(GridFiles.MeshBlock(1, 1, new double[] { 9 })).Concat(new[] { "Layer M B", "Pline.L2", "7,8", "" }).ToArray());

        var reader = new DfdElementReader(dfd);
        var seen = new List<(string, ElementType, string)>();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            seen.Add((line, reader.CurElementType, reader.LayerName));
            if (line == "Pline.L1")
            {
                DfLine l1 = null;
                // Reading under de-DE shows that "3.5" is parsed with a dot decimal whatever the
                // culture, and the trailing "C" line makes the line Close.
                TempFiles.InCulture("de-DE", () => l1 = reader.ReadLineElement());
                Assert.Equal(("L1", "A", 2, LineTypeEnum.Close), (l1.Name, l1.Layer, l1.Points.Count, l1.LineType));
                Assert.Equal((3.5, 4.0), (l1.Points[1].X, l1.Points[1].Y));
            }
        }
        // Lines inside New…EndNew count as symbols with no layer, even though the block has its
        // own Layer line.
        Assert.Contains(("Pline.X", ElementType.ELEMENT_SYMBOLS, ""), seen);
        Assert.Contains(("HowToViewCurve", ElementType.ELEMENT_STYLES, ""), seen);
        Assert.Contains(("Pline.L1", ElementType.ELEMENT_LINE, "A"), seen);
        Assert.Contains(("3dPoint 5,6,7 0 P1", ElementType.ELEMENT_POINT, "A"), seen);
        Assert.Contains(("Mesh", ElementType.ELEMENT_GRID, "G"), seen);
        Assert.Contains(("Pline.L2", ElementType.ELEMENT_LINE, "B"), seen);
        // EndReader resets the current element type to ELEMENT_NONE.
        reader.EndReader();
        Assert.Equal(ElementType.ELEMENT_NONE, reader.CurElementType);

        // The grid text starts at the grid's Layer line and stops before the next layer.
        string grid = reader.ReadGridData();
        Assert.StartsWith("Layer M G" + Environment.NewLine + "Mesh" + Environment.NewLine + "69633 1 0", grid);
        Assert.DoesNotContain("Layer M B", grid);
        // What is left is returned with \r\n line ends, starting at the line after "Layer M B".
        Assert.Equal("Pline.L2\r\n7,8\r\n\r\n", reader.ReadToEnd());
        reader.EndReader();
    }
}
