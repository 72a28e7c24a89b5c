/*
 * Secure key-value store that, unlike ISecureStorageService, can remove single keys and reports
 * whether removal succeeded.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.SecureStorage;
public interface ILegacySecureStorageService
{
    Task<string> GetAsync(string key);

    Task SetAsync(string key, string value);

    bool Remove(string key);

    void RemoveAll();
}
