/*
 * String helpers for attachment file names. They replace characters that are invalid in file names
 * with hyphens, split on dots to read, lowercase or swap the extension, and trim long paths to 260
 * characters while keeping the extension. They also classify files by MIME type or extension, with
 * MIME types taken from the MimeTypes lookup on the name.
 */
namespace Mellatra.Core.Application.Files;

public static class FileHelper
{
    /// <summary>
    /// Each of these characters becomes a hyphen in CleanFileName. For example, a:b?.txt becomes
    /// a-b-.txt.
    /// </summary>
    private static string _invalidFileNameChars = "\\/\"'<>|\0\r\n\t" + @":*?";
    private const int FilePathLength = 260;
    
    public static string NormalizeAttachmentFileName(string fileName)
    {
        // Cleans first, then lowers the extension, so Report:Q1.PDF becomes Report-Q1.pdf.
        return LowerFileExtension(CleanFileName(fileName));
    }

    public static string CleanFileName(string fileName)
    {
        foreach (var c in _invalidFileNameChars)
        {
            fileName = fileName.Replace(c.ToString(), "-");
        }
        return fileName;
    }

    public static string GetFileName(string fileName)
    {
        // Drops the last dot-separated part and joins the rest without dots, so my.report.pdf
        // gives myreport and a name with no dot gives an empty string.
        var fileNameArray = fileName.Split('.').ToList();
        fileNameArray.RemoveAt(fileNameArray.Count() - 1);
        return string.Join(string.Empty, fileNameArray);
    }

    public static string LowerFileExtension(string fileName)
    {
        var fileNameParts = fileName.Split('.').ToList();

        // With no dot there is no extension, so the name is returned unchanged.
        if (fileNameParts.Count <= 1)
        {
            return fileName;
        }

        var extension = fileNameParts.Last();

        fileNameParts.RemoveAt(fileNameParts.Count - 1);
        fileNameParts.Add(extension.ToLower());

        return string.Join(".", fileNameParts);
    }

    /// <summary>
    /// Returns the text after the last dot, without the dot. Null, empty or dotless names give an
    /// empty string, and archive.tar.gz gives gz.
    /// </summary>
    public static string GetExtension(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return string.Empty;
        }
        var fileNameParts = fileName.Split('.').ToList();

        if (fileNameParts.Count <= 1)
        {
            return string.Empty;
        }

        return fileNameParts.Last();
    }

    public static string ConvertExtension(string fileName, string newExtension)
    {
        var fileNameParts = fileName.Split('.').ToList();

        // A dotless name is returned unchanged, so no extension is added. Otherwise the new
        // extension is lowercased.
        if (fileNameParts.Count <= 1)
        {
            return fileName;
        }

        fileNameParts.RemoveAt(fileNameParts.Count - 1);
        fileNameParts.Add(newExtension.ToLower());

        return string.Join(".", fileNameParts);
    }

    public static string GetLocalStorageFileName(this string filePath)
    {
        // Longer paths are cut so the result is exactly 260 characters, with the dotted extension
        // kept at the end.
        if (filePath.Length <= FilePathLength)
        {
            return filePath;
        }

        var extension = Path.GetExtension(filePath);
        return filePath[..(FilePathLength - extension.Length)] + extension;
    }

    public static bool IsImageFile(string fileName)
    {
        // Besides MIME types containing "image", a heic extension counts as an image whatever the
        // MIME lookup returns.
        return GetMimeType(fileName).ToLower().Contains("image") || IsHeicFile(fileName);
    }

    public static bool IsVideoFile(string fileName)
    {
        return GetMimeType(fileName).ToLower().Contains("video");
    }

    public static bool IsHeicFile(string fileName)
    {
        return GetExtension(fileName).ToLower().Equals("heic");
    }

    public static bool IsJpegFile(string fileName)
    {
        return GetExtension(fileName).ToLower().Equals("jpg") || GetExtension(fileName).ToLower().Equals("jpeg");
    }

    public static string GetMimeType(string fileName)
        => MimeTypes.GetMimeType(fileName);
}
