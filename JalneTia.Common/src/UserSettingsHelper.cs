using Mellatra.Core.Infrastructure.SecureStorage;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;
using JalneTia.Common.Framework.Helpers.Exceptions;

namespace JalneTia;

/// <summary>
/// Helper class for settings serialization, deserialization and shared preferences usage.
/// </summary>
public static class UserSettingsHelper
{
    /// <summary>
    /// Loads the settings from shared preferences and deserializes it or returns new instance.
    /// </summary>
    /// <typeparam name="T">The type of the user settings.</typeparam>
    /// <returns>Loaded user settings.</returns>
    public static T LoadSettings<T>()
        where T : new()
    {
        // Start from a fresh instance so that a missing value or a failed deserialization still
        // yields usable default settings.
        var result = new T();
        // Settings are stored under the type's full name, so renaming or moving the class loses
        // the saved settings.
        var savedValue = LoadSettings(typeof(T));
        if (savedValue != null)
        {
            try
            {
                // The deserialized object replaces the default only when this call succeeds; any
                // exception leaves the new T in place.
                result = XmlSerializationHelper.XmlDeserializeFromString<T>(savedValue);
            }
            catch
            {
                // in case of some weird exception during deserialization,
                // we don't want to crash the application, so let's create default settings
            }
        }

        return result;
    }

    /// <summary>
    /// Loads the settings from shared preferences.
    /// </summary>
    /// <param name="type">Type of user settings class.</param>
    /// <returns>Loaded serialized user settings.</returns>
    private static string LoadSettings(Type type)
    {
        // Returns null or default when nothing is stored, which the generic overload treats as
        // "use defaults".
        return GetValue<string>(type.FullName);
    }

    /// <summary>
    /// Serialize object and save it to the shared preferences.
    /// </summary>
    /// <param name="value">Object to serialize and save.</param>
    public static void SaveSettings(object value)
    {
        string serializedValue = XmlSerializationHelper.XmlSerializeToString(value);
        // The runtime type is used as the key, so a derived instance is saved under a different
        // key than the one LoadSettings<T> reads for its base type.
        SaveSettings(type: value.GetType(), value: serializedValue);
    }

    /// <summary>
    /// Saves a string to the shared preferences.
    /// </summary>
    /// <param name="type">Type of user settings class.</param>
    /// <param name="value">String value to save.</param>
    private static void SaveSettings(Type type, string value)
    {
        SetValue(type.FullName, value);
    }

    /// <summary>
    /// Check is there saved value for key in shared preferences.
    /// </summary>
    /// <param name="key">Value key name</param>
    /// <returns>True if value exists or False if not.</returns>
    public static bool HasValue(string key)
    {
        // Both shared-preference accessors use the "UserPreferences" group, so this check and
        // GetValue see the same store.
        var result = AppContext.GetService<ISharedPreferencesService>().GetString(key, "UserPreferences");
        return !string.IsNullOrEmpty(result);
    }

    /// <summary>
    /// Get value from shared preferences by key.
    /// </summary>
    /// <typeparam name="T">Return value type.</typeparam>
    /// <param name="key">Key name.</param>
    /// <returns>Value or default(T) if exception occurred.</returns>
    public static T GetValue<T>(string key)
    {
        string stringValue = AppContext.GetService<ISharedPreferencesService>().GetString(key, "UserPreferences");

        // An empty string counts as missing, so an empty stored string comes back as default(T),
        // not as "".
        if (string.IsNullOrEmpty(stringValue))
        {
            return default;
        }

        try
        {
            // Convert.ChangeType needs a type that implements IConvertible; conversion errors are
            // reported and mapped to default(T).
            return (T)Convert.ChangeType(stringValue, typeof(T));
        }
        catch (Exception ex)
        {
            ExceptionHelper.HandleException(new SharedPreferenceGetValueException($"Cannot convert to {typeof(T)} for {key}", ex));
            return default;
        }
    }

    /// <summary>
    /// Save value to shared preferences.
    /// </summary>
    /// <typeparam name="T">Value type.</typeparam>
    /// <param name="key">Key name.</param>
    /// <param name="value">Value object.</param>
    public static void SetValue<T>(string key, T value)
    {
        // A null value converts to a null string here, which GetValue later reads back as
        // default(T).
        string stringValue = (string)Convert.ChangeType(value, typeof(string));
        AppContext.GetService<ISharedPreferencesService>().SetString(key, stringValue, "UserPreferences");
    }

    /// <summary>
    /// Get secure value specified by key.
    /// </summary>
    /// <typeparam name="T">Type of secure value.</typeparam>
    /// <param name="key">Value key.</param>
    /// <returns>Value.</returns>
    public static T GetSecureValue<T>(string key)
    {
        // Runs the async read on the thread pool and blocks until it finishes, so callers get a
        // synchronous result.
        var stringValue = Task.Run<string>(async () => await GetSecureStringValue(key)).GetAwaiter().GetResult();

        if (string.IsNullOrEmpty(stringValue))
        {
            return default;
        }

        // Unlike GetValue, a failed conversion here is not caught and reaches the caller.
        return (T)Convert.ChangeType(stringValue, typeof(T));
    }

    private static async Task<string> GetSecureStringValue(string key)
    {
        return await AppContext.GetService<ISecureStorageService>().GetAsync(key);
    }

    /// <summary>
    /// Set secure value specified by key.
    /// </summary>
    /// <typeparam name="T">Type of secure value.</typeparam>
    /// <param name="key">Value key.</param>
    /// <param name="value">Value.</param>
    public static void SetSecureValue<T>(string key, T value)
    {
        var stringValue = (string)Convert.ChangeType(value, typeof(string));
        // Blocks until the write completes, as GetSecureValue does for reads, so a read that
        // follows sees the new value and a failed write reaches the caller.
        Task.Run(async () => await SetSecureStringValue(key, stringValue)).GetAwaiter().GetResult();
    }

    private static async Task SetSecureStringValue(string key, string value)
    {
        await AppContext.GetService<ISecureStorageService>().SetAsync(key, value);
    }

    /// <summary>
    /// Check is there saved value for key in secure storage.
    /// </summary>
    /// <param name="key">Value key name</param>
    /// <returns>True if value exists or False if not.</returns>
    public static bool HasSecureValue(string key)
    {
        // Reads through GetSecureValue, so it blocks on secure storage the same way.
        var result = GetSecureValue<string>(key);
        return !string.IsNullOrEmpty(result);
    }
}
