using System.Threading.Tasks;
using Android.Content;
using Mellatra.Core.Infrastructure.SecureStorage;

namespace JalneTia
{
    /// <summary>
    /// Values that the earlier app version kept in its own preferences file, read so they can be
    /// moved to the current secure storage.
    /// </summary>
    public class LegacySecureStorageService : ILegacySecureStorageService
    {
        private const string PreferencesName = "JalneTia.xamarinessentials";

        private static ISharedPreferences Preferences => Android.App.Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        public Task<string> GetAsync(string key) => Task.FromResult(Preferences.GetString(key, null));

        public Task SetAsync(string key, string value)
        {
            Preferences.Edit().PutString(key, value).Apply();
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            Preferences.Edit().Remove(key).Apply();
            return true;
        }

        public void RemoveAll()
        {
            Preferences.Edit().Clear().Apply();
        }
    }
}
