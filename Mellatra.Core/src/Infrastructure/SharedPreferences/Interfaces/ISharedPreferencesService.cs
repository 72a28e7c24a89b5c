/*
 * Typed preference store split into named buckets. Every method defaults to the UserPreferences
 * bucket, so calls that leave out the bucket all share that one.
 */
using System;

namespace Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

public interface ISharedPreferencesService
{
    string GetString(string key, string bucket = "UserPreferences");

    /// <summary>
    /// Value-type getters return nullable types, so a null result is distinct from a stored zero or
    /// false.
    /// </summary>
    int? GetInteger(string key, string bucket = "UserPreferences");

    bool? GetBoolean(string key, string bucket = "UserPreferences");

    double? GetDouble(string key, string bucket = "UserPreferences");

    float? GetFloat(string key, string bucket = "UserPreferences");

    long? GetLong(string key, string bucket = "UserPreferences");

    DateTime? GetDateTime(string key, string bucket = "UserPreferences");

    /// <summary>
    /// The generic get and set handle any reference type alongside the typed methods.
    /// </summary>
    T Get<T>(string key, string bucket = "UserPreferences") where T : class;

    void SetString(string key, string value, string bucket = "UserPreferences");

    void SetInteger(string key, int value, string bucket = "UserPreferences");

    void SetBoolean(string key, bool value, string bucket = "UserPreferences");

    void SetFloat(string key, float value, string bucket = "UserPreferences");

    void SetLong(string key, long value, string bucket = "UserPreferences");

    void SetDateTime(string key, DateTime value, string bucket = "UserPreferences");

    void Set<T>(string key, T value, string bucket = "UserPreferences") where T : class;

    void Remove(string key, string bucket = "UserPreferences");

    /// <summary>
    /// Clears the given bucket, or UserPreferences if no bucket is passed.
    /// </summary>
    void RemoveAll(string bucket = "UserPreferences");
}
