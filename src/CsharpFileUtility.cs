/*
 * Encodes .kev text files in place and decodes files, either in place or to another path, through
 * GeoSigmaDrawLib's FileUtility. Encoding writes to a GUID-named file beside the original, and
 * that file replaces the original only if encoding succeeds. DecodeOverrideFile and DecodeFile
 * copy the library's decoded output to its destination and then delete it, while
 * DecodeResultTempFile hands that output path back instead.
 */
using GeoSigmaDrawLib;

namespace DfdIO
{
    public class CsharpFileUtility
    {
        public static bool EncodeFile(string fileName)
        {
            if (!FileUtility.IsTextFile(fileName))
            {  //如果是二进制文件，直接返回true
                return true;
            }
            // The extension is checked anywhere in the file's own name, so a name like "a.kev.bak"
            // also counts as a .kev file; folder names are not checked.
            if(!Path.GetFileName(fileName).Contains(".kev") && !Path.GetExtension(fileName).Equals(".kev"))
            {   //如果不是kev文件，直接返回true
                return true;
            }

            // The temporary file goes in the same folder as the original so the later File.Move
            // stays inside one directory, and the GUID keeps its name from clashing with existing
            // files.
            string dir = Path.GetDirectoryName(fileName);
            string newName = Path.Combine(dir, Guid.NewGuid().ToString());

            if (FileUtility.EncodeFile(fileName, newName))
            {
                // The original is deleted first because the two-argument File.Move throws when the
                // destination exists; on failure the original is left untouched.
                File.Delete(fileName);
                File.Move(newName, fileName);
            }
            else
            {//加密错误，返回false
               
                return false;
            }

            return true;
        }

        public static bool DecodeOverrideFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            if (FileUtility.IsTextFile(fileName))
            {  //如果是文本文件，直接返回false
                return false;
            }

            string newFileName;
            if (FileUtility.DecodeFile(fileName,out newFileName))
            {
                // The library writes the decoded content to a path of its own choosing, which is
                // copied over the original with overwrite on and then removed.
                File.Copy(newFileName, fileName, true);
                File.Delete(newFileName);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike DecodeOverrideFile, this makes no existence or text check; any file already at
        /// newFilePath is replaced.
        /// </summary>
        public static bool DecodeFile(string fileName, string newFilePath)
        {
            string newFileName;
            if (FileUtility.DecodeFile(fileName, out newFileName))
            {
                File.Copy(newFileName, newFilePath, true);
                File.Delete(newFileName);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the library's decoded output path and leaves that file for the caller; on
        /// failure it returns the text "False", so callers must test for that string rather than
        /// for null or empty.
        /// </summary>
        public static string DecodeResultTempFile(string fileName)
        {
            string newFileName = string.Empty;
            bool ret = FileUtility.DecodeFile(fileName, out newFileName);
            if (ret)
            {
                return newFileName;
            }
            else
            {
                return ret.ToString();
            }
        }
    }
}
