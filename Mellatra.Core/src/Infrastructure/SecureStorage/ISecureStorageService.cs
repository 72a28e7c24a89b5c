/*
 * Async secure string storage by key, with a single operation that clears everything.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.SecureStorage;

public interface ISecureStorageService
{
    Task<string> GetAsync(string key);

    Task SetAsync(string key, string value);

    void Clear();
}
