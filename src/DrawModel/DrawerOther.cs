/*
 * Catch-all element holding raw text; ToString returns Content unchanged, which may be null.
 */
namespace DfdIO.DrawModel;

public class DrawerOther : DrawerElementBase
{
    public DrawerOther() { }

    public DrawerOther(string content) : this()
    {
        Content = content;
    }

    public string? Content { get; set; }

    public override string ToString()
    {
        return Content;
    }
}
