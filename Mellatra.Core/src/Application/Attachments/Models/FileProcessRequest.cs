/*
 * Carries a file's cleaned name, MIME type, storage path and optional in-memory bytes to a
 * processing service. Dispose acts only once: it replaces Data with an empty array and forces a
 * garbage collection.
 */
namespace Mellatra.Core.Application.Attachments.Models;

public class FileProcessRequest : IDisposable
{
    private bool _disposed;
    
    public string FileName { get; set; }
    public string MimeType { get; set; }
    public string AssetPath { get; set; }
    public byte[] Data { get; set; }

    public void Dispose()
    {
        if(_disposed)
            return;

        _disposed = true;

        // Clear sensitive data
        Data = Array.Empty<byte>();
     
        // Suppress finalization then force garbage collection
        GC.SuppressFinalize(this);
        GC.Collect();
    }
}
