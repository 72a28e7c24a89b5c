using Mellatra.Core.Infrastructure.SecureStorage;

namespace JalneTia.Common.Infrastructure.SecureStorage;

/// <summary>
/// Keeps secrets in the platform's secure storage (Android keystore backed).
/// </summary>
public class SecureStorageService : ISecureStorageService
{
    public Task<string> GetAsync(string key) => Microsoft.Maui.Storage.SecureStorage.Default.GetAsync(key);

    public Task SetAsync(string key, string value) => Microsoft.Maui.Storage.SecureStorage.Default.SetAsync(key, value);

    public void Clear() => Microsoft.Maui.Storage.SecureStorage.Default.RemoveAll();
}
