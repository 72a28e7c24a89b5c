/*
 * Builds attachment paths, saves attachment bytes to cache storage, and loads a file's bytes by
 * path.
 */
namespace Mellatra.Core.Application.Files.LocalStorage.Interfaces;

public interface ILocalFileStorageService
{
    string GetAttachmentPath(Guid id, string fileName);
    Task<string> SaveAttachmentToCacheStorage(Guid id, string fileName, byte[] data);
    byte[] LoadFile(string filePath);
}
