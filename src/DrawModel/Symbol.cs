/*
 * Named symbol whose body is a nested Xy drawing. DfdRead builds a new Xy that reads on from the
 * shared cursor and always returns 1. ToDfdString writes that Xy between New and EndNew lines, so
 * XyDraw must be set before writing.
 */
using System.Text;

namespace DfdIO.DrawModel;

public class Symbol
{
    public Symbol() { }

    /// <summary>
    /// 符号名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 符号内容
    /// </summary>
    public Xy XyDraw { get; set; }

    /// <summary>
    /// 内容
    /// </summary>
    public string? Content { get; set; }

    public Symbol(string name)
    {
        Name = name;
    }

    public int DfdRead(string[] saFileData, ref int curLine, short version = 0)
    {
        XyDraw = new Xy();
        XyDraw.DfdRead(saFileData, ref curLine, version);
        return 1;
    }

    public string ToDfdString()
    {
        StringBuilder sbContent = new StringBuilder();
        sbContent.AppendLine($"New {Name}");
        sbContent.AppendLine(XyDraw.ToDfdString());
        sbContent.AppendLine($"EndNew");
        return sbContent.ToString();
    }

}
