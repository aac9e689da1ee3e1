/*
 * A named layer of a DfdClass that owns an ordered list of elements. Each Create method builds an
 * element bound to this layer, appends it and returns it. The parser uses these methods, and it
 * also sets Status and the view settings from the "Layer word" lines that follow a layer header.
 * WriteAsync writes a header line, then each element, then a blank line and the header again.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public class DfdLayer : DfdElement
    {
        /// <summary>
        /// Elements are written in list order, so elements made by the Create methods are output in
        /// the order they were created.
        /// </summary>
        public List<DfdLayerElement> Elements { get; } = new List<DfdLayerElement>();

        public LayerStatus Status { get; set; } = LayerStatus.ViewAndEdit; //层状态

        internal DfdLayer(DfdClass cls)
        {
            Class = cls;
        }

        public DfdClass Class { get; private set; }

        /// <summary>
        /// 曲线显示方式
        /// </summary>
        public DfdHowToViewCurve? HowToViewCurves { get; set; }

        /// <summary>
        /// 点显示方式
        /// </summary>
        public DfdHowToViewPoint? HowToViewPoint { get; set; }

        /// <summary>
        /// 图层名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 创建3D点状符号
        /// </summary>
        /// <param name="name">图元名称</param>
        /// <returns></returns>
        public DfdElement3DPoint Create3DPoint(string name)
        {
            var e = new DfdElement3DPoint(this)
            {
                Name = name
            };
            Elements.Add(e);
            return e;
        }

        /// <summary>
        /// 添加线
        /// </summary>
        /// <param name="name">名称</param>
        public DfdElementLine CreateLine(string name)
        {
            var e = new DfdElementLine(this)
            {
                Name = name
            };
            Elements.Add(e);
            return e;
        }

        /// <summary>
        /// 添加点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public DfdElementPoint CreatePoint(string x, string y, string z)
        {
            // Coordinates are converted with the invariant culture, the same as
            // DfdElementLine.AddPoint.
            var e = new DfdElementPoint(this)
            {
                X = Convert.ToDouble(x, System.Globalization.CultureInfo.InvariantCulture),
                Y = Convert.ToDouble(y, System.Globalization.CultureInfo.InvariantCulture),
                Z = Convert.ToDouble(z, System.Globalization.CultureInfo.InvariantCulture)
            };
            Elements.Add(e);
            return e;
        }

        public DfdElementProportion CreateProportion()
        {
            var e = new DfdElementProportion(this);
            Elements.Add(e);
            return e;
        }

        /// <summary>
        /// Returns the first line whose Name equals the argument, compared ordinally and
        /// case-sensitively, or null when none matches.
        /// </summary>
        public DfdElementLine FindLineByName(string name)
        {
            return this.Elements.OfType<DfdElementLine>().FirstOrDefault(r => r.Name == name);
        }

        public void SetStatus(string status)
        {
            // Enum.Parse is case-sensitive and also accepts numeric strings. An unknown name
            // throws ArgumentException; the parser does not catch it, so it ends the whole parse.
            Status = (LayerStatus)Enum.Parse(typeof(LayerStatus), status);
        }

        public override async Task WriteAsync(IDfdWriter writer)
        {
            // For Name "A", the block begins and ends with "Layer M A", with a blank line before
            // the closing copy.
            await writer.WriteLineAsync("Layer M {0}", Name);

            foreach (DfdLayerElement element in Elements)
            {
                await element.WriteAsync(writer);
            }

            await writer.WriteLineAsync();
            await writer.WriteLineAsync("Layer M {0}", Name);
        }
    }
}
