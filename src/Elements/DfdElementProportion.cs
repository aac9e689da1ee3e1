/*
 * Holds a proportion record: a position, a scale, a point count and a packed Style integer whose
 * bit fields carry the horizontal alignment and the display style. WriteAsync writes the keyword,
 * the position, and one line that places Scale, Count and Style among fixed values.
 */
using System;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public class DfdElementProportion : DfdLayerElement
    {
        /// <summary>
        /// 显示样式
        /// </summary>
        public int Style { get; set; } = 16386;

        internal DfdElementProportion(DfdLayer layer) : base(layer)
        {
        }

        /// <summary>
        /// 水平对齐方式
        /// </summary>
        public TextStyleFlags AlignHorizion
        {
            // Reads bits 0 to 2; the default 16386 (0x4002) reads as 2.
            get => (TextStyleFlags)(Style & 7);
            set
            {
                // Clears bits 0 to 2 before OR-ing in the new value, so the other bits of Style
                // are kept.
                Style &= ~7;
                Style |= (int)value;
            }
        }

        /// <summary>
        /// 用于计算的点坐标数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 显示风格
        /// </summary>
        public ProportionStyle DisplayStyle
        {
            // Reads bits 12 to 14 under mask 0x7000; the default 16386 reads as 0x4000.
            get => (ProportionStyle)(Style & 0x7000);
            set
            {
                Style &= ~0x7000;
                Style |= (int)value;
            }
        }

        /// <summary>
        /// 比例尺
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// X坐标
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y { get; set; }

        public override async Task WriteAsync(IDfdWriter writer)
        {
            await writer.WriteLineAsync("Proportion");
            await writer.WriteLineAsync("{0},{1}", X, Y);
            await writer.WriteLineAsync("0 0 {0} 1 1 {1} {2} 1", Scale, Count, Style);
            await writer.WriteLineAsync();
        }
    }
}
