/*
 * Defines the enums used to describe line styles, curve locating, text layout and layer state,
 * plus interfaces for an asynchronous line-oriented reader and writer. Most enums are bit sets
 * whose *_ALL members OR their parts together to serve as masks. ElementType, CurveLocationType
 * and LayerStatus are plain sequential values.
 */
using System;
using System.IO.Compression;
using System.Text.Unicode;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public enum CurveNameStyleType    // 纯文字或附带下角标的绘制方式
    {
        NameHead,
        NameTail
    }

    /// <summary>
    /// Values count up from 0 and are not bits, so they cannot be combined.
    /// </summary>
    public enum ElementType
    {
        ELEMENT_NONE = 0,
        ELEMENT_POINT,
        ELEMENT_LINE,
        ELEMENT_GRID, //当只有一个网格时
        ELEMENT_SYMBOLS,   // 图例符线设置
        ELEMENT_STYLES,    //渲染风格
    }

    /// <summary>
    /// Single bits 1 through 2048 have the same values as DrawerCurveType's E through A.
    /// PLINE_EMBELLISH_ALL works out to 4065 and PLINE_TYPE_ALL to 4091; neither includes
    /// PLINE_VIRTUAL (4) or the bits from 65536 up.
    /// </summary>
    public enum LineType    //线型
    {
        PLINE_ZERO = 0,
        PLINE_NODRAW = 1,
        PLINE_W = 2,
        PLINE_VIRTUAL = 4,
        PLINE_DESIGN = 8,
        PLINE_MIDLE = 16,
        PLINE_SOLID = 32,
        PLINE_CLOSE = 64,
        PLINE_BEZIER = 128,
        PLINE_SPLINE = 256,
        PLINE_OFFSET = 512,
        PLINE_TRANSPARENT = 1024,
        PLINE_WAVE = 2048,
        /// <summary>
        /// These bits lie above all shape bits, so they can be OR-ed with any shape combination
        /// without overlapping.
        /// </summary>
        PLINE_SMOOTH_HEAD = 65536,
        PLINE_MARK_NAME_NUM = 131072,
        PLINE_MARK_NAME_STEP = 262144,

        /// <summary>
        /// 波浪线附带实线
        /// </summary>
        PLINE_WAVE_SOLID = (PLINE_WAVE | PLINE_SOLID),
        PLINE_BS = (PLINE_BEZIER | PLINE_SOLID),
        PLINE_BC = (PLINE_BEZIER | PLINE_CLOSE),
        PLINE_SPLINES = (PLINE_SPLINE | PLINE_SOLID),
        PLINE_SPLINEC = (PLINE_SPLINE | PLINE_CLOSE),

        PLINE_OFFSET_SOLID = (PLINE_OFFSET | PLINE_SOLID),
        PLINE_OFFSET_SOLID_B = (PLINE_OFFSET | PLINE_SOLID | PLINE_BEZIER),
        PLINE_OFFSET_B = (PLINE_OFFSET | PLINE_BEZIER),


        PLINE_TS = (PLINE_TRANSPARENT | PLINE_SOLID),
        PLINE_TBS = (PLINE_TRANSPARENT | PLINE_BEZIER | PLINE_SOLID),
        PLINE_T_SPLINES = (PLINE_TRANSPARENT | PLINE_SPLINE | PLINE_SOLID),
        PLINE_TB = (PLINE_TRANSPARENT | PLINE_BEZIER),
        PLINE_TC = (PLINE_TRANSPARENT | PLINE_CLOSE),
        PLINE_T_WAVE_S = (PLINE_TRANSPARENT | PLINE_WAVE | PLINE_SOLID),

        /// <summary>
        /// 点线其他附加绘制项，比如波浪、透明
        /// </summary>
        PLINE_EMBELLISH_ALL = (PLINE_NODRAW | PLINE_SOLID | PLINE_CLOSE | PLINE_BEZIER | PLINE_SPLINE | PLINE_OFFSET | PLINE_TRANSPARENT | PLINE_WAVE),

        /// <summary>
        /// 点线其他绘制项，包括形状以外的附加绘制项和粗度
        /// </summary>
        PLINE_TYPE_ALL = (PLINE_W | PLINE_DESIGN | PLINE_MIDLE | PLINE_EMBELLISH_ALL)

    };

    /// <summary>
    /// Each value is a LineType combination: 0x80 is PLINE_BEZIER, 0xC0 adds PLINE_CLOSE, 0x100 is
    /// PLINE_SPLINE and 0x140 is PLINE_SPLINE plus PLINE_CLOSE.
    /// </summary>
    public enum LineSolid  //设置离散形式，连接方式
    {
        PLINE_SOLID_BEZIER = 0x80,
        PLINE_SOLID_BCLOSE = 0xC0,
        PLINE_SOLID_SPLINE = 0x100,
        PLINE_SOLID_SCLOSE = 0x140
    };

    public enum CurveLocationType      // 点-方向角
    {
        LOCAT_TYPE_L = 0,		//沿数组顺序来绘制
        LOCAT_TYPE_Z		// 以Z-path绘图方式
    };

    /// <summary>
    /// The bits begin at 0x80000, just above LineType's highest bit 0x40000. PLINE_LOACT_ALL works
    /// out to 0x3F80000.
    /// </summary>
    public enum CurveLocalStyle     //绘制点依赖项  31bit以下可定义格式
    {
        PLINE_LOCAT_TYPE_L = 0x0080000, //与线型生产间隔，点、点的方位角无关的绘制序列［绘图点的化石］和[绘制点和绘图点表]
        PLINE_LOCAT_TYPE_Z = 0x0100000, //不与线型生成间隔，点和点的方位角有关的绘图序列，[绘图点的化石]+[绘图点和绘图点表]

        PLINE_LOCAT_SCALEONE = 0x0200000, //绘图时不缩放

        PLINE_LOCAT_DIRECTION = 0x0400000,   //有方向性的

        PLINE_LOCAT_NODE = 0x0800000, //曲线的节点自动绘图
        PLINE_LOCAT_TO_INT = 0x1000000, //取整数绘图
        PLINE_LOCAT_HEAD_TAIL = 0x2000000, //第一点和最后一点显示文字

        PLINE_LOACT_ALL = PLINE_LOCAT_TYPE_L | PLINE_LOCAT_TYPE_Z | PLINE_LOCAT_SCALEONE | PLINE_LOCAT_DIRECTION | PLINE_LOCAT_NODE | PLINE_LOCAT_TO_INT | PLINE_LOCAT_HEAD_TAIL,

    }

    /// <summary>
    /// PLINE_FAL_DIS_IN has the same value as CurveLocalStyle.PLINE_LOCAT_HEAD_TAIL (0x2000000), so
    /// once stored in one integer the two cannot be told apart.
    /// </summary>
    public enum TwoMarkType
    {
        PLINE_FAL_DIS_IN = 0x02000000,

        PLINE_FAL_DIS_HEAD = 0x04000000,
        PLINE_FAL_DIS_ALL = PLINE_FAL_DIS_IN | PLINE_FAL_DIS_HEAD

    };

    /// <summary>
    /// Bit values meant to be OR-ed for ReadUntil, although the enum is not marked [Flags].
    /// </summary>
    public enum ReadUntilOption
    {
        UntilNextKeyword = 0x1,
        UntilNotKeyword = 0x2,
        IncludeKeyword = 0x4,

        // If the first line is empty, then returns.
        BreakWhenFirstLineEmpty = 0x8,

        // If a line is empty, then returns;
        BreakWhenLineEmpty = 0x10
    }

    public interface IDfdReader : IDisposable
    {
        string CurrentLine { get; }

        bool EndOfStream { get; }

        long LineNumber { get; }

        Task<string> ReadLineAsync();

        Task ReadUntil(ReadUntilOption option, Predicate<string> pred);

        Task ReadUntil(ReadUntilOption option, Predicate<string> pred, params string[] keywords);

        IDfdContentReader CreateContentReader();
    }

    /// <summary>
    /// A content reader is itself a full IDfdReader, so the same ReadUntil calls work on it, with
    /// Content as its extra member.
    /// </summary>
    public interface IDfdContentReader : IDfdReader
    {
        string Content { get; }
    }

    /// <summary>
    /// Writer counterpart with three forms: an empty line, a literal line and a formatted line.
    /// </summary>
    public interface IDfdWriter : IDisposable
    {
        Task WriteLineAsync();

        Task WriteLineAsync(string s);

        Task WriteLineAsync(string format, params object[] arg);
    }

    /************************** Element Style **************************/
    public enum ProportionStyle
    {
        StyleSimple = 0x1000,   //简单比例
        StyleContemporaneity = 0x2000,  //影响比例
        StylePopular = 0x4000,  //相互影响比例
        /// <summary>
        /// StyleAll is 0x7000, the OR of the three styles.
        /// </summary>
        StyleAll = StyleSimple | StyleContemporaneity | StylePopular
    }

    /// <summary>
    /// Each member is a single bit from 0x1 to 0x40.
    /// </summary>
    public enum GradientType        // 渐变式
    {
        StyleHorizonal = 0x0001,    //水平的
        StyleVertical = 0x0002,     //垂直的   
        StyleDiagonalUp = 0x0004,   //对角的  上右
        StyleDiagonalDown = 0x8,      //对角的  下右
        StyleCornerDiagonalUp = 0x0010,    //角对角  右上
        StyleCornerDiagonalDown = 0x0020,       // 右下 
        StyleCenter = 0x0040,
    }

    public enum LayerStatus
    {
        ViewAndEdit = 0,
        ViewNotEdit,
        NotViewNotEdit
    }

    /// <summary>
    /// Bits fall into groups: horizontal alignment 1 to 4, vertical alignment 8 to 32, frames 64 to
    /// 512, then single option bits. AlignAllH (7), AlignAllV (56) and FrameAll (960) mask each
    /// group.
    /// </summary>
    public enum TextStyleFlags
    {
        // Text Property
        AlignLeft = 1,
        AlignCenterH = 2,
        AlignRight = 4,
        AlignAllH = AlignLeft | AlignCenterH | AlignRight,
        AlignTop = 8,
        AlignCenterV = 16,
        AlignBottom = 32,
        AlignAllV = AlignTop | AlignCenterV | AlignBottom,
        FrameNull = 64,
        FrameRect = 128,
        FrameCircle = 256,
        FrameEllipse = 512,
        FrameAll = (FrameRect | FrameCircle | FrameEllipse | FrameNull),
        ImmovableSize = 1024,
        BackgroundColor = 2048,
        NoCanMoveCoor = 4096
    }
}
