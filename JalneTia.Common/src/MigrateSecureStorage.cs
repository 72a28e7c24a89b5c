/*
 * A migration step, reporting Version 10, that moves three fixed keys from legacy secure storage
 * into the current secure storage. Keys are handled one at a time: it reads the legacy value and,
 * only when that value is non-empty, writes it to the new store and then removes the legacy entry.
 */
using System.Threading.Tasks;
using Mellatra.Core.Application.Migration.Steps.Interfaces;
using Mellatra.Core.Infrastructure.SecureStorage;

namespace JalneTia
{
    public class MigrateSecureStorage : IMigrateSecureStorage
    {
        private readonly ILegacySecureStorageService _legacySecureStorage;
        private readonly ISecureStorageService _secureStorage;

        public int Version => 10;

        public MigrateSecureStorage(ILegacySecureStorageService legacySecureStorage, ISecureStorageService secureStorage)
        {
            _legacySecureStorage = legacySecureStorage;
            _secureStorage = secureStorage;
        }

        public async Task MigrateAsync()
        {
            string[] keysToMigrate = new string[]
            {
                "LoginID",
                "SessionID",
                "DeviceId"
            };

            foreach (string key in keysToMigrate)
            {
                string value = await _legacySecureStorage.GetAsync(key);

                // Missing or empty values are skipped and left as they are in legacy storage.
                if (!string.IsNullOrEmpty(value))
                {
                    await _secureStorage.SetAsync(key, value);
                    // The remove runs only after the awaited write, so if SetAsync throws, the
                    // legacy value is still there.
                    _legacySecureStorage.Remove(key);
                }
            }
        }
    }
}
