/*
 * Provides line readers for the format with push-back and block capture. DfdStreamReader reads a
 * GB2312 file or stream, and DfdStringReader reads a captured block from memory. Both forward
 * every call to a DfdReaderImpl built on their base ReadLineAsync and their end test. ReadUntil
 * gathers the current line plus the lines that follow into CurrentBlock until an option-driven
 * stop, and may push the stopping line into a queue that later reads drain first.
 * CreateContentReader then wraps the block text in a new DfdStringReader, so a sub-parser can walk
 * it without moving the outer reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DfdIO.Elements
{
    /// <summary>
    /// Reads GB2312 text; the encoding is taken from the code-pages provider, so the calling
    /// program needs to register nothing.
    /// </summary>
    public class DfdStreamReader : System.IO.StreamReader, IDfdReader
    {
        static System.Text.Encoding DefaultEncoding = System.Text.CodePagesEncodingProvider.Instance.GetEncoding("GB2312");

        DfdReaderImpl impl;

        void Initialize()
        {
            // Binds base.ReadLineAsync, the StreamReader method, because the override below calls
            // the impl and would otherwise make it call itself. EndOfStream here is StreamReader's
            // own property, since the IDfdReader one is implemented explicitly.
            impl = new DfdReaderImpl(base.ReadLineAsync, () => EndOfStream);
        }

        public DfdStreamReader(System.IO.Stream stream)
            : base(stream, DefaultEncoding)
        {
            Initialize();
        }

        public DfdStreamReader(string path)
            : base(path, DefaultEncoding)
        {
            Initialize();
        }

        public DfdStreamReader(System.IO.Stream stream, int bufferSize)
            : base(stream, DefaultEncoding, false, bufferSize)
        {
            Initialize();
        }

        public DfdStreamReader(string path, int bufferSize)
            : base(path, DefaultEncoding, false, bufferSize)
        {
            Initialize();
        }

        public DfdStreamReader(System.IO.Stream stream, int bufferSize, bool leaveOpen)
            : base(stream, DefaultEncoding, false, bufferSize, leaveOpen)
        {
            Initialize();
        }

        public string CurrentLine => impl.CurrentLine;

        public long LineNumber => impl.LineNumber;

        /// <summary>
        /// Checks the push-back queue as well as the underlying stream, so a pushed-back final
        /// line is still read by loops that test this.
        /// </summary>
        bool IDfdReader.EndOfStream => impl.EndOfStream;

        public IDfdContentReader CreateContentReader() => impl.CreateContentReader();

        /// <summary>
        /// Overridden, so callers holding a plain StreamReader reference also get queued lines
        /// first and keep CurrentLine current.
        /// </summary>
        public override Task<string> ReadLineAsync() => impl.ReadLineAsync();

        public Task ReadUntil(ReadUntilOption option, Predicate<string> pred) => impl.ReadUntil(option, pred);

        public Task ReadUntil(ReadUntilOption option, Predicate<string> pred, params string[] keywords) => impl.ReadUntil(option, pred, keywords);
    }

    /// <summary>
    /// Reads one buffered block; the end is detected by Peek and the push-back queue, so only
    /// stored text is checked.
    /// </summary>
    public class DfdStringReader : System.IO.StringReader, IDfdContentReader
    {
        readonly string content;

        DfdReaderImpl impl;

        void Initialize()
        {
            impl = new DfdReaderImpl(base.ReadLineAsync, () => this.Peek() == -1);
        }

        public DfdStringReader(string s)
            : base(s)
        {
            content = s;
            Initialize();
        }

        public DfdStringReader(StringBuilder sb)
            : base(sb.ToString())
        {
            Initialize();
        }

        public string Content => content;

        public string CurrentLine => impl.CurrentLine;

        public bool EndOfStream => impl.EndOfStream;

        public long LineNumber => impl.LineNumber;

        public IDfdContentReader CreateContentReader() => impl.CreateContentReader();

        public override Task<string> ReadLineAsync() => impl.ReadLineAsync();

        public Task ReadUntil(ReadUntilOption option, Predicate<string> pred) => impl.ReadUntil(option, pred);

        public Task ReadUntil(ReadUntilOption option, Predicate<string> pred, params string[] keywords) => impl.ReadUntil(option, pred, keywords);
    }


    class DfdReaderImpl
    {
        /// <summary>
        /// Default stop words for ReadUntil. A line stops a block when it starts with one of them,
        /// so "Plines" also counts as "Pline".
        /// </summary>
        static string[] KeyWords = new string[]{
            "Version",
            "Display",
            "New",
            "EndNew",
            "Name",
            "Class Layer",
            "Layer M",
            "State",
            "Color",
            "Donut",
            "Pline",
            "3dPoint",
            "_Ellipse",
            "FGrid",
            "HowToViewCurve",
            "HowToViewPoint",
            "Effect",
            "NoDraw",
            "FONT",
            "Text",
            "Mark",
            "Embellish"
        };

        Func<bool> endOfStream;
        Func<Task<string>> funcReadlineAsync;
        Queue<string> queueLine = new Queue<string>(); //为了实现回退，缓存队列

        internal System.Text.StringBuilder CurrentBlock { get; } = new StringBuilder();
        internal long LineNumber { get; private set; } = 0;

        public DfdReaderImpl(Func<Task<string>> readlineAsync, Func<bool> endOfStream)
        {
            funcReadlineAsync = readlineAsync;
            this.endOfStream = endOfStream;
        }

        /// <summary>
        /// Queued lines come first, in FIFO order. Every read sets CurrentLine and adds one to
        /// LineNumber, and EnqueueCache takes one off again, so a line that is read, pushed back
        /// and read again counts once.
        /// </summary>
        async Task<string> ReadLineAsyncImpl()
        {
            if (queueLine.Count > 0)
            {
                var r = queueLine.Dequeue();
                CurrentLine = r;
                LineNumber++;
                return r;
            }

            // At the end of the source this yields null, which becomes CurrentLine.
            CurrentLine = await funcReadlineAsync();
            LineNumber++;
            return CurrentLine;
        }

        internal string CurrentLine { get; private set; }

        internal bool EndOfStream => queueLine.Count == 0 && endOfStream();

        internal IDfdContentReader CreateContentReader()
        {
            // Wraps the block text as it is now; later ReadUntil calls clear CurrentBlock but do
            // not change readers already made.
            return new DfdStringReader(CurrentBlock);
        }

        internal async Task<string> ReadLineAsync()
        {
            return await ReadLineAsyncImpl();
        }

        internal async Task ReadUntil(ReadUntilOption option, Predicate<string> pred, params string[] keywords)
        {
            CurrentBlock.Clear();
            // The block always opens with the line that triggered it, which is why several parsers
            // read and skip one line first.
            CurrentBlock.AppendLine(CurrentLine);
            // Counts stored lines, so i == 0 marks the first line after the header.
            int i = 0;

            while (!EndOfStream)
            {
                var c = await ReadLineAsync();
                var line = c;
                var isBreakWhenFirstLineEmpty = HasFlag(option, ReadUntilOption.BreakWhenFirstLineEmpty);
                var isBreakWhenLineEmpty = HasFlag(option, ReadUntilOption.BreakWhenLineEmpty);
                var isLineEmpty = string.IsNullOrWhiteSpace(line);

                // A predicate match ends the block; that line is not stored but pushed back, so
                // the outer loop reads it next.
                if (pred != null && pred(line))
                {
                    EnqueueCache(line);
                    break;
                }

                // A keyword line ends the block and is pushed back; with IncludeKeyword it is also
                // stored. With keyword "EndNew", the lines "a", "", "EndNew" store "a" and "",
                // plus "EndNew" when IncludeKeyword is set, and "EndNew" is read again next.
                if (HasFlag(option, ReadUntilOption.UntilNextKeyword))
                {
                    if (keywords.Any(r => line.StartsWith(r)))
                    {
                        if (HasFlag(option, ReadUntilOption.IncludeKeyword))
                        {
                            CurrentBlock.AppendLine(line);
                        }
                        EnqueueCache(line);
                        break;
                    }

                    // Under BreakWhenFirstLineEmpty, a blank line right after the header ends the
                    // block, and BreakWhenLineEmpty does the same for any blank line. Neither
                    // pushes the line back, so it is consumed and stays as CurrentLine; it is
                    // stored only with IncludeKeyword.
                    if (i == 0 && isBreakWhenFirstLineEmpty && isLineEmpty)
                    {
                        if (!HasFlag(option, ReadUntilOption.IncludeKeyword))
                        {
                            break;
                        }
                        CurrentBlock.AppendLine(line);
                        break;
                    }

                    if (isBreakWhenLineEmpty && isLineEmpty)
                    {
                        if (!HasFlag(option, ReadUntilOption.IncludeKeyword))
                        {
                            break;
                        }
                        CurrentBlock.AppendLine(line);
                        break;
                    }
                }

                // Continues while lines are blank or start with a keyword. The first other line
                // ends the block unstored and not pushed back, so callers see it only as
                // CurrentLine. With BreakWhenLineEmpty, a blank line also ends it.
                if (HasFlag(option, ReadUntilOption.UntilNotKeyword))
                {
                    if (isBreakWhenLineEmpty && isLineEmpty)
                    {
                        break;
                    }

                    if (!isLineEmpty)
                    {
                        if (keywords.All(r => !line.StartsWith(r)))
                        {
                            break;
                        }
                    }
                }

                // Both modes may be set together; a line is stored only if no rule of either mode
                // stopped the block.
                CurrentBlock.AppendLine(line);

                i++;
            }
        }

        internal Task ReadUntil(ReadUntilOption option, Predicate<string> pred)
        {
            return ReadUntil(option, pred, KeyWords);
        }

        static bool HasFlag(ReadUntilOption flags, ReadUntilOption flag)
        {
            return (flags & flag) != 0;
        }

        void EnqueueCache(string line)
        {
            // Queues the line for the next read and undoes the count that its read added.
            queueLine.Enqueue(line);
            LineNumber--;
        }
    }
}
