/*
 * Upload request carrying the file description and an optional float progress callback.
 */
using Mellatra.Core.Infrastructure.Network.Models;

namespace Mellatra.Core.Infrastructure.Network.Request;

public class UploadFileRequest : BaseNetworkRequest
{
    public FileUploadData? FileUploadData { get; set; }
    
    public Action<float>? ProgressCallback { get; set; }
}
