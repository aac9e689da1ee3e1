/*
 * Block element wrapping a nested Xy drawing. DfdRead takes one flag line, leaving Flags unchanged
 * if it is not a number, then lets a new Xy read on from the shared cursor. ToString writes Block,
 * the flags, the nested text and EndBlock.
 */
using System.Text;

namespace DfdIO.DrawModel;
/// <summary>
/// 符号集
/// </summary>
public class DrawerGroup : DrawerElementBase
{
    /// <summary>
    /// 标识
    /// </summary>
    public long Flags { get; set; } = 0;

    /// <summary>
    /// 集合
    /// </summary>
    public Xy XyDraw { get; set; } = null;

    public override string ToString()
    {
        return $"Block\r\n{Flags}\r\n{XyDraw?.ToDfdString()}\r\nEndBlock";
    }

    public int DfdRead(string[] saFileData, ref int curLine, short version = 0)
    {
        StringBuilder sbContent = new StringBuilder();
        string strLine = saFileData[curLine++];//要素
        if (long.TryParse(strLine, out long iFlags))
        {
            Flags = iFlags;
        }
        XyDraw = new Xy();
        XyDraw.DfdRead(saFileData, ref curLine);

        return 1;
    }
}
