// Reads sample.dfd with DfdReader, prints its layers, lines and points, and writes the lines to a
// new drawing file with DfdWriter.
using DfdIO;

string sample = Path.Combine(AppContext.BaseDirectory, "sample.dfd");
var reader = new DfdReader(sample);

List<string> layers = reader.FindLayers();
Console.WriteLine("Layers: " + string.Join(", ", layers));

var allLines = new List<DfLine>();
foreach (string layer in layers)
{
    List<DfLine> lines = reader.GetDfdLinesByLayer(layer);
    foreach (DfLine line in lines)
    {
        Console.WriteLine($"  {layer}: Pline {line.Name}, {line.Points.Count} points");
    }
    allLines.AddRange(lines);
}

foreach (DfPoint point in reader.GetPointListFromString(File.ReadAllText(sample)))
{
    Console.WriteLine($"Point {point.Name} on {point.Layer}: {point.X},{point.Y},{point.Z}");
}

string output = Path.Combine(Path.GetTempPath(), "dfdio-example.dfd");
var writer = new DfdWriter(output);
writer.WriteHead(false);
writer.WriteDfdLine(allLines, true);
Console.WriteLine($"{allLines.Count} lines written to {output}");
