/*
 * Reads a grid of doubles into an ElementMesh and turns raw point buffers into X,Y,Z text lines.
 * The grid comes either from a binary file named at construction or from a Base64, zlib-compressed
 * block that follows a "Mesh" line in a text file. A grid is a header, read by ReadHeader,
 * followed by NumX times NumY doubles, read by ReadData. Read calls the two in that order on the
 * same reader, since the data starts right after the header. DecodeFile can first point the reader
 * at a decoded copy of the named file.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using GeoSigmaDrawLib;
using Ionic.Zlib;
using Microsoft.Win32.SafeHandles;

namespace DfdIO {
    public class DfgReader {
        public DfgReader() {
        }

        /// <summary>
        /// Both names start as the given path; DecodeFile later replaces only fileName.
        /// </summary>
        public DfgReader(String fileName) {
            this.fileOldName = fileName;
            this.fileName = fileName;
        }
        #region 属性

        public double DeltX {
            get {
                return deltX;
            }
            set {
                deltX = value;
            }
        }

        public double DeltY {
            get {
                return deltY;
            }
            set {
                deltY = value;
            }
        }

        public byte Format {
            get {
                return format;
            }
            set {
                format = value;
            }
        }

        public int Heigh {
            get {
                return heigh;
            }
            set {
                heigh = value;
            }
        }

        public int Width {
            get {
                return width;
            }
            set {
                width = value;
            }
        }

        public double XMin {
            get {
                return xMin;
            }
            set {
                xMin = value;
            }
        }

        public double YMin {
            get {
                return yMin;
            }
            set {
                yMin = value;
            }
        }

        public double ZMax {
            get {
                return zMax;
            }
            set {
                zMax = value;
            }
        }

        public double ZMin {
            get {
                return zMin;
            }
            set {
                zMin = value;
            }
        }
        #endregion
        #region 字段
        private double deltX;

        private double deltY;

        private byte format;

        private int heigh;

        private int width;

        private double xMin;

        private double yMin;

        private double zMax;

        private double zMin;

        //是加密文件,分离文件的临时存储
        private string fileOldName = String.Empty;

        //文件名
        private string fileName = String.Empty;

        #endregion

        #region 方法
        public DfgReader DecodeFile() {
            // Later reads use the path that DecodeFile gives back instead of the constructor's
            // path, so DecodeFile must come before Read, ReadHead or ReadFromFileHex to affect
            // them.
            bool bFd = GeoSigmaDrawLib.FileUtility.DecodeFile(fileOldName, out string destFileName);
            fileName = destFileName;
            return this;
        }
        /// <summary>
        /// Turns each pair of hex digits into one byte, so "0AFF" gives 0x0A and 0xFF; an odd
        /// length makes the last Substring throw.
        /// </summary>
        private static byte[] HexStringToByteArray(string hexString) {
            int numChars = hexString.Length;
            byte[] data = new byte[numChars / 2];
            for (int i = 0; i < numChars; i += 2) {
                data[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            }
            return data;
        }
        /// <summary>
        /// The buffer holds 2 bytes, then two X,Y,Z triples of doubles written as the first two
        /// output lines. From byte 50 on come records of a 2-byte index and three doubles, 26 bytes
        /// each. A 102-byte buffer gives four lines. A tail shorter than a record makes ReadDouble
        /// throw EndOfStreamException, and numbers use the current culture.
        /// </summary>
        public String ReadBufferHex(String dataBuffer) {
            var result = new StringBuilder();
            byte[] g32Buffer = HexStringToByteArray(dataBuffer);
            var byteStream = new MemoryStream(g32Buffer);
            byteStream.Seek(0, SeekOrigin.Begin);
            using (var binaryReader = new BinaryReader(byteStream)) {
                binaryReader.BaseStream.Seek(2, SeekOrigin.Begin);
                double x1 = binaryReader.ReadDouble();
                double y1 = binaryReader.ReadDouble();
                double z1 = binaryReader.ReadDouble();
                result.AppendLine($"{x1},{y1},{z1}");
                double x2 = binaryReader.ReadDouble();
                double y2 = binaryReader.ReadDouble();
                double z2 = binaryReader.ReadDouble();
                result.AppendLine($"{x2},{y2},{z2}");
                binaryReader.BaseStream.Seek(50, SeekOrigin.Begin);
                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length) {
                    //index
                    binaryReader.ReadBytes(2);
                    double x = binaryReader.ReadDouble();
                    double y = binaryReader.ReadDouble();
                    double z = binaryReader.ReadDouble();
                    result.AppendLine($"{x},{y},{z}");
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Joins the text lines with their breaks removed, decodes the Base64 and inflates it with
        /// zlib. It then skips the 50-byte header and writes the X,Y,Z of each 26-byte record as
        /// one line, dropping the 2-byte index.
        /// </summary>
        public String ReadBuffer(String dataBuffer, int line, int nUncomDataLen, int length) {
            var sb = new StringBuilder();
            using (var sr = new StringReader(dataBuffer)) {
                string str;
                while ((str = sr.ReadLine()) != null) {
                    sb.Append(str);
                }
            }
            //解密
            byte[] g32Buffer = System.Convert.FromBase64String(sb.ToString());
            //解压
            var data = ZlibStream.UncompressBuffer(g32Buffer);

            var byteStream = new MemoryStream(data);
            byteStream.Seek(0, SeekOrigin.Begin);
            using (var binaryReader = new BinaryReader(byteStream)) {
                sb = new StringBuilder();
                //去掉50个头数据
                binaryReader.BaseStream.Seek(50, SeekOrigin.Begin);
                while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length) {
                    //index
                    binaryReader.ReadBytes(2);
                    double x = binaryReader.ReadDouble();
                    double y = binaryReader.ReadDouble();
                    double z = binaryReader.ReadDouble();
                    sb.AppendLine($"{x},{y},{z}");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Scans for the first line starting with "Mesh" and returns null if there is none or
        /// nothing follows it. The line after it is read and skipped. The next line must end with
        /// five space-separated fields: uncompressed length, line count, format, coordinate type
        /// and byte count, as in "1024 3 dfg xy 800". That many following lines are joined,
        /// Base64-decoded and inflated. The result is read as a header and grid only when the
        /// format is dfg, ignoring case.
        /// </summary>
        public ElementMesh ReadFromFileHex() {
            ElementMesh aMesh = new ElementMesh();
            string sMesh = string.Empty;
            using var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            using var sr = new StreamReader(fs, System.Text.Encoding.Default, true);
            //查找Mesh字段
            while (sr.Peek() > -1) {
                sMesh = sr.ReadLine();
                if (sMesh.StartsWith("Mesh")) break;
            }
            if (sr.Peek() == -1) {
                sr.Close();
                fs.Close();
                return null;
            }
            sMesh = sr.ReadLine();

            int nUncomDataLen = 0;
            int length = 0;
            int Line = 0;
            string sFormat = string.Empty;
            string sCoordType = string.Empty;
            //读取Mesh 相关属性   dfd文件Mesh属性区，行数 长度，格式，投影坐标系类型，字节数目
            string sTemp, sTemp1;
            sTemp = sr.ReadLine();
            var reg = new Regex(@"(\d+)\s(\d+)\s(\w+)\s(\w+)\s(\d+)$", RegexOptions.IgnoreCase);
            var matc = reg.Match(sTemp);
            // When the line does not match, the line count stays 0 and no block lines are read.
            if (matc.Success) {
                nUncomDataLen = int.Parse(matc.Groups[1].ToString());
                Line = int.Parse(matc.Groups[2].ToString());
                sFormat = matc.Groups[3].ToString();
                sTemp1 = matc.Groups[4].ToString();
                length = int.Parse(matc.Groups[5].ToString());
            }


            //定义**.dfg格式数据
            var sBufferTemp = new StringBuilder();
            for (int i = 0; i < Line; i++) {
                sBufferTemp.Append(sr.ReadLine());
            }
            sr.Close();
            fs.Close();
            //解密
            byte[] g32Buffer = System.Convert.FromBase64String(sBufferTemp.ToString());

            //解压
            var gBuffer = ZlibStream.UncompressBuffer(g32Buffer);
            var decoderAfter = new MemoryStream(gBuffer);
            decoderAfter.Seek(0, SeekOrigin.Begin);

            // Any other format returns the new, empty ElementMesh rather than null; a header or
            // grid that fails to read returns null.
            if (sFormat.Equals("dfg", StringComparison.CurrentCultureIgnoreCase)) {
                using (var binaryReader = new BinaryReader(decoderAfter)) {
                    if (!Read(binaryReader, ref aMesh)) aMesh = null;
                }

            }
            if (decoderAfter != null) decoderAfter.Close();
            return aMesh;
        }
        /// <summary>
        /// Copies in 2000-byte chunks until Read returns 0, then flushes output; neither stream is
        /// closed.
        /// </summary>
        public static void CopyStream(Stream input, Stream output) {
            byte[] buffer = new byte[2000];
            int len;
            while ((len = input.Read(buffer, 0, 2000)) > 0) {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }

        /// <summary>
        /// Opens fileName and reads the header and then the grid; returns null when either step
        /// reports failure.
        /// </summary>
        public ElementMesh Read() {
            ElementMesh brick;
            using (var br = new BinaryReader(File.OpenRead(fileName))) {
                brick = new ElementMesh();

                if (!ReadHeader(br, brick)) brick = null;

                else if (!ReadData(br, brick)) brick = null;
            }
            return brick;
        }

        /// <summary>
        /// Runs the same two steps on a reader the caller has positioned at the header. mesh is
        /// filled in place, and the result only reports success.
        /// </summary>
        public bool Read(BinaryReader br, ref ElementMesh mesh) {
            bool bRes = true;
            //
            if (!ReadHeader(br, mesh)) bRes = false;
            //
            else if (!ReadData(br, mesh)) bRes = false;
            return bRes;
        }

        /// <summary>
        /// Reads the grid from a byte array that holds only the doubles, with no header; mesh.NumX
        /// and NumY must already be set.
        /// </summary>
        public bool ReadData(System.Byte[] data, ElementMesh mesh) {
            using (MemoryStream aStream = new MemoryStream(data)) {
                BinaryReader br = new BinaryReader(aStream);
                return this.ReadData(br, mesh);
            }
        }

        public bool ReadData(System.IO.BinaryReader reader, ElementMesh mesh) {
            long nCount;
            // Rejects a negative size, a count above Array.MaxLength and, on a seekable stream,
            // fewer than 8 bytes left per value; a 100 by 200 grid needs 160000 bytes after the
            // header.
            if (mesh.NumX < 0 || mesh.NumY < 0) {
                return false;
            }
            nCount = mesh.NumX * mesh.NumY;
            if (nCount > Array.MaxLength) {
                return false;
            }
            if (reader.BaseStream.CanSeek && nCount > (reader.BaseStream.Length - reader.BaseStream.Position) / sizeof(double)) {
                return false;
            }
            mesh.Data = new double[nCount];

            int n = 0;
            try {
                // Values are stored in read order at index n in one flat array. If a stream that
                // cannot seek ends early, the catch ends the loop, the values not read stay 0 and
                // true is still returned.
                for (n = 0; n < nCount; n++) {
                    mesh.Data[n] = reader.ReadDouble();
                }
            }
            catch (System.IO.EndOfStreamException e) {
                Console.WriteLine("Error reading data: {0}.", e.GetType().Name);
            }
            return true;
        }

        /// <summary>
        /// Reads the same header layout as ReadHeader straight from fileName into this object's
        /// properties: NumX and NumY land in Width and Heigh, and XStep and YStep in DeltX and
        /// DeltY. Each Seek skips the gap before a value, relative to the current position. It
        /// returns true whenever it does not throw.
        /// </summary>
        public bool ReadHead() {
            using (var reader = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read))) {

                reader.BaseStream.Seek(3, SeekOrigin.Current);
                byte[] buf = reader.ReadBytes(4);
                Width = BitConverter.ToInt32(buf, 0);

                reader.BaseStream.Seek(3, SeekOrigin.Current);
                buf = reader.ReadBytes(4);
                Heigh = BitConverter.ToInt32(buf, 0);

                reader.BaseStream.Seek(6, SeekOrigin.Current);
                buf = reader.ReadBytes(8);
                XMin = BitConverter.ToDouble(buf, 0);

                reader.BaseStream.Seek(6, SeekOrigin.Current);
                buf = reader.ReadBytes(8);
                YMin = BitConverter.ToDouble(buf, 0);

                reader.BaseStream.Seek(6, SeekOrigin.Current);
                buf = reader.ReadBytes(8);
                DeltX = BitConverter.ToDouble(buf, 0);

                reader.BaseStream.Seek(6, SeekOrigin.Current);
                buf = reader.ReadBytes(8);
                DeltY = BitConverter.ToDouble(buf, 0);

                reader.BaseStream.Seek(6, SeekOrigin.Current);
                buf = reader.ReadBytes(8);
                ZMin = BitConverter.ToDouble(buf, 0);

                reader.BaseStream.Seek(6, SeekOrigin.Current);
                buf = reader.ReadBytes(8);
                ZMax = BitConverter.ToDouble(buf, 0);

                buf = reader.ReadBytes(1);
                Format = buf[0];
            }
            return true;
        }

        /// <summary>
        /// The header is a 3-byte gap and an Int32 for NumX, the same for NumY, then six doubles
        /// each after a 6-byte gap (XMin, YMin, XStep, YStep, ZMin, ZMax), then one format byte:
        /// 3+4+3+4+6×14+1 = 99 bytes. A short stream throws EndOfStreamException rather than
        /// returning false.
        /// </summary>
        public bool ReadHeader(System.IO.BinaryReader br, ElementMesh mesh) {
            br.ReadBytes(3);
            mesh.NumX = br.ReadInt32();

            br.ReadBytes(3);
            mesh.NumY = br.ReadInt32();

            br.ReadBytes(6);
            mesh.XMin = br.ReadDouble();

            br.ReadBytes(6);
            mesh.YMin = br.ReadDouble();

            br.ReadBytes(6);
            mesh.XStep = br.ReadDouble();

            br.ReadBytes(6);
            mesh.YStep = br.ReadDouble();

            br.ReadBytes(6);
            mesh.ZMin = br.ReadDouble();

            br.ReadBytes(6);
            mesh.ZMax = br.ReadDouble();

            mesh.DataFormat = br.ReadByte();

            return true;
        }
        #endregion
    }
}
