/*
 * Reads grid data in several forms with DfgReader: binary .dfg files built by a helper, the hex
 * Mesh block of a drawing file, and raw or zlib-compressed record buffers. Dimensions, extents, Z
 * range and data values are compared with the numbers the files were made from. Short or negative
 * grids must give null.
 */
namespace DfdIO.Tests;

public class DfgReaderTests
{
    /// <summary>
    /// Six values fill a 3 × 2 grid.
    /// </summary>
    static readonly double[] Data = { 1, 2, 3, 4, 5, 6 };

    [Fact]
    public void ReadsGridFileAndHeader()
    {
        using var t = new TempFiles();
        string dfg = GridFiles.WriteDfg(t.Path("g.dfg"), 3, 2, Data);

        ElementMesh mesh = new DfgReader(dfg).Read();
        Assert.Equal((3L, 2L), (mesh.NumX, mesh.NumY));
        // The origin and steps are the values the helper writes.
        Assert.Equal((100.0, 200.0, 2.5, 4.0), (mesh.XMin, mesh.YMin, mesh.XStep, mesh.YStep));
        Assert.Equal((1.0, 6.0, (short)1), (mesh.ZMin, mesh.ZMax, mesh.DataFormat));
        Assert.Equal(Data, mesh.Data);
        // X(2) = XMin + 2 · XStep = 100 + 2 · 2.5 = 105, and Y(1) = 200 + 4 = 204.
        Assert.Equal(105.0, mesh.X(2));
        Assert.Equal(204.0, mesh.Y(1));

        var reader = new DfgReader(dfg);
        Assert.True(reader.ReadHead());
        Assert.Equal((3, 2, 100.0, 200.0), (reader.Width, reader.Heigh, reader.XMin, reader.YMin));
        Assert.Equal((2.5, 4.0, 1.0, 6.0, (byte)1), (reader.DeltX, reader.DeltY, reader.ZMin, reader.ZMax, reader.Format));

        var fromBytes = new ElementMesh { NumX = 2, NumY = 1 };
        // The bytes are BitConverter doubles in platform order, and NumX · NumY = 2 values are
        // read.
        Assert.True(reader.ReadData(BitConverter.GetBytes(7.0).Concat(BitConverter.GetBytes(8.0)).ToArray(), fromBytes));
        Assert.Equal(new[] { 7.0, 8.0 }, fromBytes.Data);

        using var copy = new MemoryStream();
        // The copy must equal the file byte for byte.
        DfgReader.CopyStream(File.OpenRead(dfg), copy);
        Assert.Equal(File.ReadAllBytes(dfg), copy.ToArray());
    }

    [Fact]
    public void ReadsMeshBlockOfDrawingFile()
    {
        using var t = new TempFiles();
        string dfd = t.Write("m.dfd", new[] { "Version 2022", "Layer M Grid" }.Concat(GridFiles.MeshBlock(3, 2, Data)).Append("").ToArray());

        // The Mesh block inside the drawing text gives the same grid as the binary file.
        ElementMesh mesh = new DfgReader(dfd).ReadFromFileHex();
        Assert.Equal((3L, 2L, 100.0), (mesh.NumX, mesh.NumY, mesh.XMin));
        Assert.Equal(Data, mesh.Data);

        // A drawing without a Mesh block gives null.
        Assert.Null(new DfgReader(t.Write("none.dfd", "Layer M A", "Pline.L", "1,2")).ReadFromFileHex());
    }

    [Fact]
    public void ShortOrNegativeGridGivesNull()
    {
        using var t = new TempFiles();
        // Two values for a 3 × 2 grid, or a negative column count, both give null instead of a
        // partial mesh.
        Assert.Null(new DfgReader(GridFiles.WriteDfg(t.Path("short.dfg"), 3, 2, new double[] { 1, 2 })).Read());
        Assert.Null(new DfgReader(GridFiles.WriteDfg(t.Path("neg.dfg"), -1, 2, Data)).Read());
    }

    [Fact]
    public void ReadsBufferRecords()
    {
        // Two leading bytes, six doubles, a short zero and three more doubles make up the buffer.
        var records = new MemoryStream();
        var w = new BinaryWriter(records);
        w.Write(new byte[2]);
        foreach (double d in new double[] { 0, 0, 0, 10, 10, 1 }) w.Write(d);
        w.Write((short)0);
        foreach (double d in new double[] { 1.5, 2.5, 3.5 }) w.Write(d);
        w.Flush();
        byte[] bytes = records.ToArray();

        var reader = new DfgReader();
        // Each run of three doubles comes out as one "x,y,z" text line.
        Assert.Equal("0,0,0\n10,10,1\n1.5,2.5,3.5\n", reader.ReadBufferHex(Convert.ToHexString(bytes)).Replace("\r", ""));

        var zipped = new MemoryStream();
        using (var z = new System.IO.Compression.ZLibStream(zipped, System.IO.Compression.CompressionLevel.Optimal)) z.Write(bytes);
        string b64 = Convert.ToBase64String(zipped.ToArray());
        // The same bytes are zlib-compressed and base64-encoded with a line break inserted, and
        // the break is tolerated. With these arguments, only the last triple is returned.
        Assert.Equal("1.5,2.5,3.5\n", reader.ReadBuffer(b64.Insert(10, "\r\n"), 0, 0, 0).Replace("\r", ""));
    }
}
