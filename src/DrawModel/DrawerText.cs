namespace DfdIO.DrawModel;

/// <summary>
/// 描绘性质：文本文字等描绘准备为显示时的文字准备 _TextColor   TEXT
/// </summary>
public class DrawerText : DrawerElementBase
{
    /// <summary>
    /// 0:Align Left, 1:Align Center, 2:Align Right,
    /// </summary>
    public int HorizonAlign { get; set; } = 2;

    /// <summary>
    /// 0:Align Top, 1:Align Center, 2:Align Bottom,
    /// </summary>
    public int VerticalAlign { get; set; } = 0;

    /// <summary>
    /// 文字边框类型:0:none(无边框), 1:Frame(有边框),
    /// </summary>
    public int FrameType { get; set; } = 0;

    /// <summary>
    /// By the alignment comments above, the defaults give right horizontal alignment, top vertical
    /// alignment and no frame.
    /// </summary>
    public double X { get; set; }

    public double Y { get; set; }

    public double Z { get; set; }

    /// <summary>
    /// 字体宽度
    /// </summary>
    public double FontWidth { get; set; }//比如为1000

    /// <summary>
    /// 字体高度
    /// </summary>
    public double FontHeight { get; set; }//比如为1000

    /// <summary>
    /// 文字角度
    /// </summary>
    public double FontAngle { get; set; }

    /// <summary>
    /// 文字排列方向
    /// </summary>
    public int FontOrientation { get; set; }

    /// <summary>
    /// 字体粗细
    /// </summary>
    public int FontWeight { get; set; }//比如为0

    /// <summary>
    /// 斜字体
    /// </summary>
    public bool FontItalic { get; set; }

    /// <summary>
    /// 下划线
    /// </summary>
    public bool FontUnderLine { get; set; }

    /// <summary>
    /// 中划线
    /// </summary>
    public bool FontStrikeLine { get; set; }

    /// <summary>
    /// FontCharSet through FontPitchAndFamily are plain integer font settings. Nothing in this type
    /// checks their ranges.
    /// </summary>
    public int FontCharSet { get; set; }//比如为1

    public int FontOutPrecision { get; set; }

    public int FontClipPrecision { get; set; }

    public int FontQuality { get; set; }

    public int FontPitchAndFamily { get; set; }

    /// <summary>
    /// 文本数据值
    /// </summary>
    public string TextData { get; set; }
}
