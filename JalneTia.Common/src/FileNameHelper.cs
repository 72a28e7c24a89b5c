/*
 * Small string helpers for attachment file names: they replace disallowed characters with hyphens
 * and read or change the part after the last dot.
 */
using System.Linq;

namespace JalneTia
{
    public static class FileNameHelper
    {
        static string _invalidFileNameChars = @"\/" + "\"" + @"'<>|" + '\0' + '\r' + '\n' + '\t' + ':' + '*' + '?';

        public static string NormalizeAttachmentFileName(string filename)
        {
            // Cleans the name first, then lowercases the extension, so "Scan:01.PDF" becomes
            // "Scan-01.pdf".
            var cleanFileName = CleanFileName(filename);
            return LowerFileExtension(cleanFileName);
        }

        public static string CleanFileName(string fileName)
        {
            for (int i = 0; i < _invalidFileNameChars.Length; i++)
            {
                char c = _invalidFileNameChars[i];
                fileName = fileName.Replace(c.ToString(), "-");
            }

            return fileName;
        }

        /// <summary>
        /// Drops the last dot segment and joins the rest with no separator. "a.b.pdf" gives "ab",
        /// and a name with no dot gives an empty string.
        /// </summary>
        public static string GetFileName(string fileName)
        {
            var split = fileName.Split('.').ToList();
            split.RemoveAt(split.Count() - 1);
            return string.Join(string.Empty, split);
        }

        public static string LowerFileExtension(string filename)
        {
            var split = filename.Split('.').ToList();
            // A name with no dot comes back unchanged. Otherwise only the last segment is
            // lowercased.
            if (split.Count <= 1) return filename;
            var extension = split.Last();
            split.RemoveAt(split.Count - 1);
            split.Add(extension.ToLower());
            return string.Join(".", split);
        }

        public static string ConvertExtension(string filename, string newExtension)
        {
            var split = filename.Split('.').ToList();
            // A name with no dot gets no extension added. The new extension is always lowercased.
            if (split.Count <= 1) return filename;
            split.RemoveAt(split.Count - 1);
            split.Add(newExtension.ToLower());
            return string.Join(".", split);
        }
    }
}
