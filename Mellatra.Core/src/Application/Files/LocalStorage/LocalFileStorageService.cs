/*
 * Stores and reads attachment files in a per-attachment folder under the configured temp folder.
 * GetAttachmentPath builds the target path and creates the folder if needed.
 * SaveAttachmentToCacheStorage writes to that path, replacing any existing file. LoadFile reads a
 * file back into a byte array.
 */
using Mellatra.Core.Application.Files.LocalStorage.Interfaces;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace Mellatra.Core.Application.Files.LocalStorage;

public class LocalFileStorageService : ILocalFileStorageService
{
    private readonly IFileConfiguration _fileConfiguration;

    public LocalFileStorageService(IFileConfiguration fileConfiguration)
    {
        _fileConfiguration = fileConfiguration;
    }

    public string GetAttachmentPath(Guid id, string attachmentFileName)
    {
        // The extension is lowercased and the base name normalised. An empty base name, as with
        // ".pdf", falls back to the id, giving TempFolderPath/id/id.pdf.
        var extension = Path.GetExtension(attachmentFileName.ToLower());
        var filenameWithoutExtension = Path.GetFileNameWithoutExtension(attachmentFileName);
        var filenameToUse = FileHelper.NormalizeAttachmentFileName(string.IsNullOrEmpty(filenameWithoutExtension) ? id.ToString() : filenameWithoutExtension);
        
        // Building the path creates the attachment's directory as a side effect.
        return Path.Combine(GetAttachmentDirectory(id), filenameToUse + extension);
    }

    public async Task<string> SaveAttachmentToCacheStorage(Guid id, string attachmentFileName, byte[] data)
    {
        var filePath = GetAttachmentPath(id, attachmentFileName);

        // The new bytes replace any earlier file with the same normalised name.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        await File.WriteAllBytesAsync(filePath, data);
        return filePath;
    }

    public byte[]? LoadFile(string filePath)
    {
        // A missing file returns null rather than throwing.
        if (!File.Exists(filePath))
        {
            return null;
        }

        var fileBytes = Array.Empty<byte>();

        using (var streamReader = new StreamReader(filePath))
        {
            using (var memoryStream = new MemoryStream())
            {
                // The reader is used only for its underlying stream, so the bytes are copied raw,
                // with no text decoding.
                streamReader.BaseStream.CopyTo(memoryStream);
                fileBytes = memoryStream.ToArray();
            }
        }

        return fileBytes;
    }

    private string GetAttachmentDirectory(Guid attachmentId)
    {
        var directoryPath = Path.Combine(_fileConfiguration.TempFolderPath, attachmentId.ToString());

        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }

        return directoryPath;
    }
}
