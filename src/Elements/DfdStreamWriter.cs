using System;
using System.Text;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    /// <summary>
    /// Writes GB2312 text; format arguments use the invariant culture.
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
            // Run on the thread pool, so the awaits inside never wait for a blocked caller's context.
            Task.Run(() => WriteDocumentAsync(doc)).Wait();
            WriteLine(string.Empty);
        }

        public async Task WriteDocumentAsync(DfdDocument doc)
        {
            await doc.WriteAsync(this);
        }

        public async Task WriteLineAsync(string format, params object[] arg)
        {
            // Numbers are written with a dot, in the invariant culture the readers parse with.
            await base.WriteLineAsync(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, arg));
        }
    }
}
