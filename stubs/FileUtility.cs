// Stand-in for the drawing library's FileUtility, which can't be had here. It offers only the
// three members the library calls, with an encryption scheme of its own: a marker header that
// holds a NUL byte, then every byte of the text XOR-ed with a key that rolls with its position.
namespace GeoSigmaDrawLib
{
    public static class FileUtility
    {
        static readonly byte[] Marker = { (byte)'D', (byte)'F', (byte)'E', (byte)'N', (byte)'C', 0, 1 };

        /// <summary>A file is text when its first 8000 bytes hold no NUL byte.</summary>
        public static bool IsTextFile(string fileName)
        {
            using var fs = File.OpenRead(fileName);
            var buffer = new byte[8000];
            int n = fs.Read(buffer, 0, buffer.Length);
            return Array.IndexOf(buffer, (byte)0, 0, n) < 0;
        }

        /// <summary>Writes an encrypted copy of fileName to newFileName.</summary>
        public static bool EncodeFile(string fileName, string newFileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            byte[] data = File.ReadAllBytes(fileName);
            Scramble(data);
            File.WriteAllBytes(newFileName, Marker.Concat(data).ToArray());
            return true;
        }

        /// <summary>
        /// Writes the plain content of a file made by EncodeFile to a temporary file and hands back
        /// its path; false for a file that EncodeFile did not make.
        /// </summary>
        public static bool DecodeFile(string fileName, out string newFileName)
        {
            newFileName = string.Empty;
            if (!File.Exists(fileName))
            {
                return false;
            }
            byte[] data = File.ReadAllBytes(fileName);
            if (data.Length < Marker.Length || !data.AsSpan(0, Marker.Length).SequenceEqual(Marker))
            {
                return false;
            }
            byte[] body = data[Marker.Length..];
            Scramble(body);
            newFileName = Path.GetTempFileName();
            File.WriteAllBytes(newFileName, body);
            return true;
        }

        // XOR is its own inverse, so the same call encrypts and decrypts.
        static void Scramble(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= (byte)(0x5A + i * 31);
            }
        }
    }
}
