/*
 * Declares bit values for drawing options. DrawerCurveType is a [Flags] set whose single bits (1
 * to 2048) can be OR-ed, plus named combinations. MeshAlphaType packs mesh format, transparency,
 * differential and ruler bits into one integer, and several of its groups reuse 0.
 */
using System;

namespace DfdIO.DrawModel
{

    [Flags]
    public enum DrawerCurveType
    {
        Default = 0,

        //不可见
        E = 1,

        //显示线位置,显示线的Weight值，默认值1
        W = 2,

        //不缩放,线长度按实际值显示
        V = 4,

        //断线
        D = 8,

        //加节点（每段中点）
        M = 16,

        //折线尖角平滑
        S = 32,

        //闭合
        C = 64,

        //贝齐尔(Bezier)曲线
        B = 128,

        //样条曲线(spline)
        P = 256,

        //线偏移
        O = 512,

        //透明线
        T = 1024,

        //波浪线 
        A = 2048,

        /// <summary>
        /// Each combination is the sum of its single bits. For example, AS is A (2048) plus S (32)
        /// = 2080, and TAS is T (1024) plus A plus S = 3104.
        /// </summary>
        AS = 2080,
        BS = 160,
        BC = 192,
        PS = 288,
        PC = 320,

        OS = 544,
        OSB = 672,
        OB = 640,

        TS = 1056,
        TBS = 1184,
        TPS = 1312,
        TB = 1152,
        TC = 1088,

        TAS = 3104
    }

    public enum MeshAlphaType
    {
        MESH_TEXT = 1,  // dfw 格式文件标识
        MESH_DFG = 2,     //Dfg 格式文件标识
        MESH_FXY = 4,  //XY格式标识
        MESH_FUN_2D = 8,

        //前16位与显示有关，包括图像的处理，网格格式的定义
        IMAGE_TRANSPARENT_ZERO = 0,  //zero 透明
        IMAGE_TRANSPARENT_ALPHA = 0x4000,  //alpha 通道透明
        IMAGE_TRANSPARENT_COLOR = 0x8000, //随机阈值透明
        IMAGE_TRANSPARENT_ALL = 0xc000,  //	ALL类型的透明 

        //差分格式,必须是MESH_DFG格式
        MESH_DIFFERENTIAL_NONE = 0,
        /// <summary>
        /// MESH_DIFFERENTIAL_ALL is 0x10|0x20|0x40|0x100|0x200|0x400 = 0x770. NONE and
        /// IMAGE_TRANSPARENT_ZERO are both 0, so a zero value matches either.
        /// </summary>
        MESH_DIFFERENTIAL_X = 0x0010,
        MESH_DIFFERENTIAL_Y = 0x0020,
        MESH_DIFFERENTIAL_XY = 0x0040,
        MESH_DIFFERENTIAL_X2 = 0x0100,
        MESH_DIFFERENTIAL_Y2 = 0x0200,
        MESH_DIFFERENTIAL_XY2 = 0x0400,

        //	Dfg所有定义的方式，包括DIF, 
        MESH_DIFFERENTIAL_ALL = 0x770,

        MESH_DRAW_RULER = 0x1000,
        MESH_UPDATE_RULER = 0x2000,
        MESH_SERIALIZE_RULER = 0x10000,//外边框和标尺，可能放这里也行偶


        MESH_STYLE_ALL = MESH_DRAW_RULER | MESH_UPDATE_RULER | MESH_SERIALIZE_RULER | MESH_TEXT
    }
}
