/*
 * Holds a grid's axis ranges, line steps and style, and writes them as an FGrid record: the
 * keyword, "XMin,YMin", "XMax,YMax", a line with the steps and the style, two lines of fixed
 * values, and a blank line that ends the record.
 */
using System;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public class DfdElementFGrid : DfdLayerElement
    {
        public DfdElementFGrid(DfdLayer layer) : base(layer)
        {
        }

        /// <summary>
        /// X轴线间隔
        /// </summary>
        public int StepX { get; set; }
        /// <summary>
        /// Y轴线间隔
        /// </summary>
        public int StepY { get; set; }
        /// <summary>
        /// 样式
        /// </summary>
        public int Style { get; set; }
        /// <summary>
        /// X轴最大值
        /// </summary>
        public double XMax { get; set; }
        /// <summary>
        /// X轴最小
        /// </summary>
        public double XMin { get; set; }
        /// <summary>
        /// Y轴最大值
        /// </summary>
        public double YMax { get; set; }
        /// <summary>
        /// Y轴最小
        /// </summary>
        public double YMin { get; set; }

        public override async Task WriteAsync(IDfdWriter writer)
        {
            await writer.WriteLineAsync("FGrid");
            await writer.WriteLineAsync("{0},{1}", XMin, YMin);
            await writer.WriteLineAsync("{0},{1}", XMax, YMax);
            // For StepX 10, StepY 20 and Style 3 this writes "10,20 40 100 3"; the two middle
            // values are fixed.
            await writer.WriteLineAsync("{0},{1} 40 100 {2}", StepX, StepY, Style);
            await writer.WriteLineAsync("0 0 1 1");
            await writer.WriteLineAsync("50 2309");
            await writer.WriteLineAsync();
        }
    }
}
