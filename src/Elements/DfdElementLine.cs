/*
 * Models a polyline on a layer as an ordered point list plus raw property lines, and writes it as
 * a Pline record. WriteAsync first calls the base WriteAsync. It then writes "Pline" or
 * "Pline.name", one "x,y" line per point, a copy of the first point when AutoClose needs one, the
 * stored property lines, and a blank line. The two view classes only carry property lines filled
 * by the parser, and their WriteAsync writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public class DfdElementLine : DfdLayerElement
    {

        public List<string> Properties { get; } = new List<string>();

        public List<DfdPoint> Points { get; } = new List<DfdPoint>();

        public bool AutoClose { get; set; } = false;

        internal DfdElementLine(DfdLayer layer) : base(layer)
        {
        }

        /// <summary>
        /// 曲线显示方式
        /// </summary>
        public DfdHowToViewCurve? HowToViewCurves { get; set; }

        /// <summary>
        /// 点显示方式
        /// </summary>
        public DfdHowToViewPoint? HowToViewPoint { get; set; }

        /// <summary>
        /// 线名称
        /// </summary>
        public string Name { get; set; }

        public void AddPoint(string x, string y)
        {
            // Parses with the invariant culture, so "2.5" is always read with a dot, as the writer
            // formats it; text that is not a number throws FormatException.
            AddPoint(Convert.ToDouble(x, System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(y, System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AddPoint(double x, double y)
        {
            Points.Add(new DfdPoint { X = x, Y = y });
        }

        public override async Task WriteAsync(IDfdWriter writer)
        {
            await base.WriteAsync(writer);

            if (!string.IsNullOrWhiteSpace(Name))
            {
                await writer.WriteLineAsync("Pline.{0}", Name);
            }
            else
            {
                await writer.WriteLineAsync("Pline");
            }

            foreach (DfdPoint pt in Points)
            {
                await writer.WriteLineAsync("{0},{1}", pt.X, pt.Y);
            }

            if (CheckAutoCloseNeeded())
            {
                await writer.WriteLineAsync("{0},{1}", Points[0].X, Points[0].Y);
            }

            foreach (string prop in Properties)
            {
                await writer.WriteLineAsync(prop);
            }

            await writer.WriteLineAsync();
        }

        /// <summary>
        /// Returns false when AutoClose is off or the list is empty; otherwise returns true only if
        /// the last point differs from the first. For (0,0),(1,0),(0,0) this gives false and
        /// nothing is added; for (0,0),(1,0) it gives true and (0,0) is written again. The
        /// coordinates are compared exactly.
        /// </summary>
        bool CheckAutoCloseNeeded()
        {
            if (!AutoClose || Points.Count == 0)
            {
                return false;
            }

            var first = Points[0];
            var last = Points[Points.Count - 1];
            return first.X != last.X || first.Y != last.Y;
        }
    }

    public class DfdHowToViewCurve : DfdElement
    {
        public override Task WriteAsync(IDfdWriter writer)
        {
            return Task.CompletedTask;
        }

        public List<string> Properties { get; } = new List<string>();
    }

    public class DfdHowToViewPoint : DfdElement
    {
        public override Task WriteAsync(IDfdWriter writer)
        {
            return Task.CompletedTask;
        }

        public List<string> Properties { get; } = new List<string>();
    }
}
