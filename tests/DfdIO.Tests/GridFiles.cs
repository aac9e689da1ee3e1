/*
 * Builds the binary grid layout that DfgReader reads, either as bytes, as a file on disk, or as
 * the text lines of a compressed "Mesh" block in a drawing.
 */
using System.IO.Compression;

namespace DfdIO.Tests;

/// <summary>Writes grid files in the layout DfgReader reads.</summary>
public static class GridFiles
{
    /// <summary>
    /// Each int is preceded by 3 pad bytes and each header double by 6. The header doubles are
    /// xMin, yMin, two fixed values and the data's min and max. After the header come a single byte
    /// and then the data values in order.
    /// </summary>
    public static byte[] Dfg(int numX, int numY, double[] data, double xMin = 100, double yMin = 200)
    {
        using var ms = new MemoryStream();
        using (var w = new BinaryWriter(ms))
        {
            w.Write(new byte[3]); w.Write(numX);
            w.Write(new byte[3]); w.Write(numY);
            // DefaultIfEmpty makes empty data give a min and max of 0 instead of throwing.
            foreach (double d in new[] { xMin, yMin, 2.5, 4.0, data.DefaultIfEmpty().Min(), data.DefaultIfEmpty().Max() })
            {
                w.Write(new byte[6]); w.Write(d);
            }
            w.Write((byte)1);
            foreach (double d in data) w.Write(d);
        }
        // The writer's using block ends before ToArray, so every byte is flushed first.
        return ms.ToArray();
    }

    public static string WriteDfg(string path, int numX, int numY, double[] data)
    {
        File.WriteAllBytes(path, Dfg(numX, numY, data));
        return path;
    }

    /// <summary>The lines of a "Mesh" block holding the grid as base64 zlib data.</summary>
    public static string[] MeshBlock(int numX, int numY, double[] data)
    {
        byte[] raw = Dfg(numX, numY, data);
        using var ms = new MemoryStream();
        // The ZLibStream is disposed in its own block so the compressed data is complete before ms
        // is read.
        using (var z = new ZLibStream(ms, CompressionLevel.Optimal)) z.Write(raw);
        string b64 = Convert.ToBase64String(ms.ToArray());
        // The base64 text is split into lines of at most 40 characters; the third header line
        // records the raw byte count, the number of lines and the base64 length.
        string[] lines = b64.Chunk(40).Select(c => new string(c)).ToArray();
        return new[] { "Mesh", "69633 1 0", $"{raw.Length} {lines.Length} dfg xy {b64.Length}" }.Concat(lines).ToArray();
    }
}
