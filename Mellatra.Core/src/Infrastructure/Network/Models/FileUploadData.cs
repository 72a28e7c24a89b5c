/*
 * Name, disk path and media type describing one file to upload.
 */
namespace Mellatra.Core.Infrastructure.Network.Models;

public class FileUploadData
{
    public string? FileName { get; set; }

    public string? FilePath { get; set; }

    public string? MimeType { get; set; }
}
