/*
 * Writes a symbol as "New name", the head from WriteHeadAsync, "Name name", its layers and
 * "EndNew". This is the span that SymbolParser reads back into a symbol.
 */
using System;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    public class DfdSymbol : DfdBaseDocument
    {
        public string Content { get; set; }

        /// <summary>
        /// 符号名称
        /// </summary>
        public string Name { get; set; }

        public override async Task WriteAsync(IDfdWriter writer)
        {
            await writer.WriteLineAsync("New {0}", Name);

            await WriteHeadAsync(writer);

            await writer.WriteLineAsync("Name {0}", Name);

            await WriteLayersAsync(writer);

            await writer.WriteLineAsync("EndNew");
        }
    }
}
