/*
 * Round-trips drawing text through the encode and decode calls of CsharpFileUtility, DfdReader and
 * FileUtility, using files in a TempFiles folder. Text is the plain content each check compares
 * against. The tests also show which files are left unchanged and how a grid can be read straight
 * from an encrypted file.
 */
using GeoSigmaDrawLib;

namespace DfdIO.Tests;

public class EncryptionTests
{
    /// <summary>
    /// Two symbol blocks and a layer line give GetMarkListFromFileData two marks to find.
    /// </summary>
    const string Text = "Version 2022\r\nNew S1\r\nPline.A\r\n1,2\r\nEndNew\r\nNew S2\r\nCircle\r\nEndNew\r\nLayer M L1\r\n";

    [Fact]
    public void KevFileIsEncryptedReadAndDecoded()
    {
        using var t = new TempFiles();
        string kev = t.Path("marks.kev");
        File.WriteAllText(kev, Text);

        // Encoding a .kev text file rewrites it in place, so its text no longer matches Text.
        Assert.True(CsharpFileUtility.EncodeFile(kev));
        Assert.NotEqual(Text, File.ReadAllText(kev));

        // Marks are read from the encrypted file without changing it on disk. Each mark's content
        // holds only the lines between its header and EndNew, each ended by Environment.NewLine.
        var marks = new DfdReader(kev).GetMarkListFromFileData();
        Assert.Equal(new[] { "S1", "S2" }, marks.Select(m => m.Name));
        Assert.Equal("Pline.A" + Environment.NewLine + "1,2" + Environment.NewLine, marks[0].Content);
        Assert.NotEqual(Text, File.ReadAllText(kev));

        string copy = t.Path("copy.dfd");
        Assert.True(CsharpFileUtility.DecodeFile(kev, copy));
        Assert.Equal(Text, File.ReadAllText(copy));
        // DecodeResultTempFile returns the path of a new decoded file, which the caller deletes.
        string temp = CsharpFileUtility.DecodeResultTempFile(kev);
        Assert.Equal(Text, File.ReadAllText(temp));
        File.Delete(temp);

        Assert.True(CsharpFileUtility.DecodeOverrideFile(kev));
        Assert.Equal(Text, File.ReadAllText(kev));
        // A plain text file has nothing to decode.
        Assert.False(CsharpFileUtility.DecodeOverrideFile(kev));
        // When there is nothing to decode, the method returns the text "False" instead of a path.
        Assert.Equal("False", CsharpFileUtility.DecodeResultTempFile(kev));

        // DfdReader's own EncodeFile and DecodeFile also work in place and restore the original
        // text.
        new DfdReader(kev).EncodeFile();
        Assert.NotEqual(Text, File.ReadAllText(kev));
        new DfdReader(kev).DecodeFile();
        Assert.Equal(Text, File.ReadAllText(kev));
    }

    [Fact]
    public void OnlyKevTextFilesAreEncrypted()
    {
        using var t = new TempFiles();
        string dfd = t.Path("a.dfd");
        File.WriteAllText(dfd, Text);
        // A .dfd file is left as it was, although EncodeFile still reports success.
        Assert.True(CsharpFileUtility.EncodeFile(dfd));
        Assert.Equal(Text, File.ReadAllText(dfd));

        // Binary bytes in a .kev file, zeros included, are left untouched while the call still
        // returns true, and decoding a missing file returns false.
        byte[] binary = { 1, 0, 2, 0, 3 };
        string kev = t.Path("b.kev");
        File.WriteAllBytes(kev, binary);
        Assert.True(CsharpFileUtility.EncodeFile(kev));
        Assert.Equal(binary, File.ReadAllBytes(kev));
        Assert.False(CsharpFileUtility.DecodeOverrideFile(t.Path("missing.kev")));
    }

    [Fact]
    public void DfgReaderReadsAnEncryptedGrid()
    {
        using var t = new TempFiles();
        string dfg = GridFiles.WriteDfg(t.Path("g.dfg"), 2, 1, new double[] { 5, 6 });
        string encrypted = t.Path("g.enc");
        FileUtility.EncodeFile(dfg, encrypted);

        // DecodeFile returns the reader itself, so Read can follow in the same chain and read the
        // decoded grid values.
        ElementMesh mesh = new DfgReader(encrypted).DecodeFile().Read();
        Assert.Equal(new double[] { 5, 6 }, mesh.Data);
    }
}
