using System;
using System.Text;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    /// <summary>
    /// Writes GB2312 text; format arguments use the writer's FormatProvider.
    /// </summary>
    public class DfdStreamWriter : System.IO.StreamWriter, IDfdWriter
    {
        static System.Text.Encoding DefaultEncoding = System.Text.CodePagesEncodingProvider.Instance.GetEncoding("GB2312");

        public DfdStreamWriter(System.IO.Stream stream)
            : base(stream, DefaultEncoding)
        {
        }

        public DfdStreamWriter(string path)
            : base(path, false, DefaultEncoding)
        {
        }

        public DfdStreamWriter(string path, bool append)
            : base(path, append, DefaultEncoding)
        {
        }

        public DfdStreamWriter(System.IO.Stream stream, int bufferSize)
            : base(stream, DefaultEncoding, bufferSize)
        {
        }

        public DfdStreamWriter(System.IO.Stream stream, int bufferSize, bool leaveOpen)
            : base(stream, DefaultEncoding, bufferSize, leaveOpen)
        {
        }

        public DfdStreamWriter(string path, bool append, int bufferSize)
            : base(path, append, DefaultEncoding, bufferSize)
        {
        }

        /// <summary>
        /// Blocks on the async write and then adds a final empty line, which WriteDocumentAsync
        /// does not do.
        /// </summary>
        public void WriteDocument(DfdDocument doc)
        {
            WriteDocumentAsync(doc).Wait();
            WriteLine(string.Empty);
        }

        public async Task WriteDocumentAsync(DfdDocument doc)
        {
            await doc.WriteAsync(this);
        }

        public async Task WriteLineAsync(string format, params object[] arg)
        {
            // Uses FormatProvider so that numbers are written in the writer's culture, which
            // should match the culture used when reading.
            await base.WriteLineAsync(string.Format(FormatProvider, format, arg));
        }
    }
}
