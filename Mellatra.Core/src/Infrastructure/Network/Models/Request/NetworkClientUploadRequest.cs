/*
 * Adds the file on disk, its multipart file name and content type.
 */
namespace Mellatra.Core.Infrastructure.Network.Models.Request;

public class NetworkClientUploadRequest: NetworkClientRequest
{
    public string FileName { get; set; }
    public string FilePath { get; set; }
    public string MimeType { get; set; }
}
