/*
 * Wraps file system work: the cache directory, existence checks, file creation and deletion, and
 * async reads, writes and appends. Each async call takes a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.Files.Interfaces;

public interface IFileService
{
    string GetCacheDirectory();

    bool IsExists(string path);

    void EnsureFileCreated(string path);

    void DeleteFile(string path);

    Task<byte[]> ReadBytesAsync(string path, CancellationToken cancellationToken);

    Task WriteAllTextAsync(string path, string content, CancellationToken cancellationToken);

    Task AppendAllTextAsync(string path, string content, CancellationToken cancellationToken);
}
