/*
 * Carries the result of processing an attachment: success, file details, bytes and failure
 * reasons, with disposal replacing the byte array with an empty one.
 */
using System;
using Mellatra.Core.Application.Attachments.Enumerations;

namespace Mellatra.Core.Models.Attachments;

public class AttachmentProcessResponse : IDisposable
{
    private bool _disposed;

    public bool Success { get; set; }

    public string FileName { get; set; }

    public string MimeType { get; set; }

    public byte[] Data { get; set; }

    public int FileSize { get; set; }

    public AttachmentProcessingFailedReasons FailedReasons { get; set; }

    public void Dispose()
    {
        // Repeat calls return early, so the buffer is replaced only once.
        if (_disposed)
        {
            return;
        }

        _disposed = true;

        Data = Array.Empty<byte>();

        GC.SuppressFinalize(this);
        GC.Collect();
    }

}
