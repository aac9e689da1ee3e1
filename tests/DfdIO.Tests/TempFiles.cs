namespace DfdIO.Tests;

/// <summary>Writes the small input files of a test into a folder of its own.</summary>
public sealed class TempFiles : IDisposable
{
    public string Dir { get; } = Directory.CreateTempSubdirectory("dfdio").FullName;

    public string Path(string name) => System.IO.Path.Combine(Dir, name);

    /// <summary>Writes the lines joined with CRLF, as the drawing files have them.</summary>
    public string Write(string name, params string[] lines)
    {
        string path = Path(name);
        File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
        return path;
    }

    /// <summary>The lines joined and ended with Environment.NewLine, as the writers end them.</summary>
    public static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines) + Environment.NewLine;

    public void Dispose() => Directory.Delete(Dir, true);
}
