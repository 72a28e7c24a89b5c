using System;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Mellatra.Core.Infrastructure.SharedPreferences.Constants;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace Mellatra.Core.Infrastructure.SharedPreferences
{
    /// <summary>
    /// Shared preferences service.
    /// </summary>
    public class SharedPreferencesService :
        ISharedPreferencesService
    {
        #region - Public Methods -

        /// <summary>
        /// Gets the boolean.
        /// </summary>
        /// <returns>The boolean.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        public bool? GetBoolean(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            // Each getter checks for the key first so that a missing entry comes back as null,
            // which tells "never stored" apart from a stored false, zero or empty value.
            if (!Preferences.ContainsKey(key, bucket))
            {
                return null;
            }

            // The fallback passed to Get is only used if the key vanishes between the check and
            // the read; normally the stored value is returned.
            return Preferences.Get(key, false, bucket);
        }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <returns>The date time.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        public DateTime? GetDateTime(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            if (!Preferences.ContainsKey(key, bucket))
            {
                return null;
            }

            // DateTime.MinValue is the fallback only; callers see null, not MinValue, when nothing
            // was stored.
            return Preferences.Get(key, DateTime.MinValue, bucket);
        }

        /// <summary>
        /// Gets the double.
        /// </summary>
        /// <returns>The double.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        public double? GetDouble(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            if (!Preferences.ContainsKey(key, bucket))
            {
                return null;
            }

            return Preferences.Get(key, 0.0, bucket);
        }

        /// <summary>
        /// Gets the float.
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        public float? GetFloat(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            if (!Preferences.ContainsKey(key, bucket))
            {
                return null;
            }

            return Preferences.Get(key, 0.0F, bucket);
        }

        /// <summary>
        /// Gets the integer.
        /// </summary>
        /// <returns>The integer.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        public int? GetInteger(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            if (!Preferences.ContainsKey(key, bucket))
            {
                return null;
            }

            return Preferences.Get(key, 0, bucket);
        }

        /// <summary>
        /// Gets the long.
        /// </summary>
        /// <returns>The long.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        public long? GetLong(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            if (!Preferences.ContainsKey(key, bucket))
            {
                return null;
            }

            return Preferences.Get(key, 0L, bucket);
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        public string GetString(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            if (!Preferences.ContainsKey(key, bucket))
            {
                return null;
            }

            // An explicitly stored empty string is returned as empty, not null, because the key
            // exists.
            return Preferences.Get(key, string.Empty, bucket);
        }

        /// <summary>
        /// Get the specified key, deserialized and Bucket.
        /// </summary>
        /// <returns>The get.</returns>
        /// <param name="key">Key.</param>
        /// <param name="bucket">Bucket.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public T Get<T>(string key, string bucket = SharedPreferencesConstants.DefaultBucket) where T : class
        {
            // Objects are kept as JSON text under the same key and bucket, so Get<T> reads back
            // exactly what Set<T> wrote through SetString.
            var jsonValueResult = GetString(key, bucket);

            // Both a missing key and a stored empty string give null here; a stored "null" literal
            // deserializes to null as well.
            if (!string.IsNullOrEmpty(jsonValueResult))
                return JsonConvert.DeserializeObject<T>(jsonValueResult);

            return null;
        }

        /// <summary>
        /// Sets the boolean.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="bucket">Bucket.</param>
        public void SetBoolean(string key, bool value, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            Preferences.Set(key, value, bucket);
        }

        /// <summary>
        /// Sets the date time.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="bucket">Bucket.</param>
        public void SetDateTime(string key, DateTime value, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            Preferences.Set(key, value, bucket);
        }

        /// <summary>
        /// Sets the float.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="bucket">Bucket.</param>
        public void SetFloat(string key, float value, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            Preferences.Set(key, value, bucket);
        }

        /// <summary>
        /// Sets the integer.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="bucket">Bucket.</param>
        public void SetInteger(string key, int value, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            Preferences.Set(key, value, bucket);
        }

        /// <summary>
        /// Sets the long.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="bucket">Bucket.</param>
        public void SetLong(string key, long value, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            Preferences.Set(key, value, bucket);
        }

        /// <summary>
        /// Sets the string.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="bucket">Bucket.</param>
        public void SetString(string key, string value, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            Preferences.Set(key, value, bucket);
        }

        /// <summary>
        /// Set the specified key, value and bucket.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        /// <param name="bucket">Bucket.</param>
        public void Set<T>(string key, T value, string bucket = SharedPreferencesConstants.DefaultBucket) where T : class
        {
            // Serializing a null value stores the text "null", so the key exists afterwards and
            // GetString returns "null" rather than null.
            var jsonValueToSave = JsonConvert.SerializeObject(value);
            SetString(key, jsonValueToSave, bucket);
        }

        /// <summary>
        /// This method will remove the specified KEY
        /// </summary>
        /// <param name="key">The key of the key-value pair</param>
        /// <param name="bucket">The bucket name that contains the preferences</param>
        public void Remove(string key, string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            // Remove on a key that is not there is a no-op.
            if (Preferences.ContainsKey(key, bucket))
            {
                Preferences.Remove(key, bucket);
            }
        }

        /// <summary>
        /// This method called to clear all data store in <see cref="SharedPreferencesService"/>
        /// </summary>
        public void RemoveAll(string bucket = SharedPreferencesConstants.DefaultBucket)
        {
            // Clears only the named bucket; entries in other buckets stay.
            Preferences.Clear(bucket);
        }

        #endregion
    }
}
