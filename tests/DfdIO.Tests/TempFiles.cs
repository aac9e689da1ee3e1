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

    /// <summary>Runs the action with the named culture as the current culture, then puts the old one back.</summary>
    public static void InCulture(string name, Action action)
    {
        var saved = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(name);
        try { action(); }
        finally { System.Globalization.CultureInfo.CurrentCulture = saved; }
    }

    public void Dispose() => Directory.Delete(Dir, true);
}
