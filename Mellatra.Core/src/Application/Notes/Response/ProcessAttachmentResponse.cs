using System;
using Mellatra.Core.Application.Attachments.Enumerations;

namespace Mellatra.Core.Application.Notes.Response;

/// <summary>
/// Result of preparing a local file for attachment; when Success is false, FailedReasons says why.
/// </summary>
public class ProcessAttachmentResponse
{
    public bool Success { get; set; }
    /// <summary>
    /// The file name
    /// </summary>
    public string FileName { get; set; }
    /// <summary>
    /// The mime type
    /// </summary>
    public string MimeType { get; set; }
    /// <summary>
    /// The temporary file path
    /// </summary>
    public string FilePath { get; set; }
    /// <summary>
    /// The size in bytes
    /// </summary>
    public int FileSize { get; set; }
    /// <summary>
    /// Flags for failed reasons
    /// </summary>
    public AttachmentProcessingFailedReasons FailedReasons { get; set; }
}
