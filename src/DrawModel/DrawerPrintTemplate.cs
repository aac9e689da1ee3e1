/*
 * Element keeping a print template as one unparsed string.
 */
namespace DfdIO.DrawModel;

public class DrawerPrintTemplate : DrawerElementBase
{
    /// <summary>
    /// 内容
    /// </summary>
    public string Content { get; set; }
}
