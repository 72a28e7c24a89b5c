/*
 * Writes timestamped log lines to an in-memory client and, depending on the category, to a
 * persistent client under a category folder and file name. LogEvent formats the line once and
 * passes it to both paths, and each path decides from the category on its own whether to write.
 * Any exception from formatting or from either client goes to the exception service instead of
 * propagating, and Clear follows the same rule when wiping both clients. The optional FileSuffix
 * custom-data entry is sanitised and appended to the persistent file name.
 */
using Mellatra.Core.Application.Loggers.Constants;
using Mellatra.Core.Application.Loggers.Enumerations;
using Mellatra.Core.Application.Loggers.Interfaces;
using Mellatra.Core.Infrastructure.Loggers.Interfaces;

namespace Mellatra.Core.Application.Loggers;

public class LogService : ILogService
{
    #region Private Members

    private readonly IMemoryLogClient _memoryLogClient;
    private readonly IPersistentLogClient _persistentLogClient;
    private readonly IExceptionService _exceptionService;
    
    #endregion
    
    #region Constructors

    public LogService(
        IMemoryLogClient memoryLogClient,
        IPersistentLogClient persistentLogClient,
        IExceptionService exceptionService)
    {
        _memoryLogClient = memoryLogClient;
        _persistentLogClient = persistentLogClient;
        _exceptionService = exceptionService;
    }
    
    #endregion
    
    /// <summary>
    /// Callers cannot await completion, so failures surface only through the exception service. A
    /// null customData becomes an empty dictionary so later lookups need no null check.
    /// </summary>
    public async void LogEvent(
        LogCategories category, 
        string eventDescription,
        Dictionary<string, string>? customData = null)
    {
        try
        {
            customData ??= [];

            var log = $"[{DateTime.Now:yyyy-MM-dd hh:mm}] - {eventDescription}";

            // Memory runs first, so a failure on the persistent path still leaves the line
            // recorded in memory.
            LogInMemory(category, log);
            await LogInPersistentAsync(category, log, customData);
        }
        catch (Exception ex)
        {
            _exceptionService.SendExceptionInBackground(ex);
        }
    }
 
    public void Clear()
    {
        try
        {
            // If the memory clear throws, the persistent clear is skipped.
            _memoryLogClient.Clear();
            _persistentLogClient.Clear();
        }
        catch (Exception ex)
        {
            _exceptionService.SendExceptionInBackground(ex);
        }
    }

    private void LogInMemory(LogCategories category, string log)
    {
        if (!ShouldLogInMemory(category))
        {
            return;
        }
        
        _memoryLogClient.Log(log);
    }

    private async Task LogInPersistentAsync(
        LogCategories category, 
        string log, 
        Dictionary<string, string> customData)
    {
        if (!ShouldLogInPersistent(category))
        {
            return;
        }
        
        string? suffix = null;
        // Characters other than ASCII letters, digits, space and hyphen become underscores, then
        // the result is lower-cased: "Job#42/A" becomes "job_42_a". A missing key leaves suffix
        // null, so no suffix is added.
        if (customData.TryGetValue(LoggerCustomDataKeys.FileSuffix, out var value))
        {
            var validFilenameFormat = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9 -]");
            suffix = validFilenameFormat.Replace(value, "_").ToLower();
        }
        
        var filename = GetFileName(category, suffix);
        var directory = GetDirectoryPath(category);

        await _persistentLogClient.LogAsync(directory, filename, log);
    }

    /// <summary>
    /// The five network and location-update categories are kept out of memory. Every other
    /// category, including Exception and LocationMonitor, is logged there.
    /// </summary>
    private bool ShouldLogInMemory(LogCategories category)
    {
        return category is not (
            LogCategories.LegacyNetworkPerformance 
            or LogCategories.NetworkPerformance 
            or LogCategories.NetworkTransaction
            or LogCategories.LocationBackgroundUpdate
            or LogCategories.LocationForegroundUpdate);
    }
    
    private bool ShouldLogInPersistent(LogCategories category)
    {
        return false;
    }

    /// <summary>
    /// Maps each category to its folder name; categories not listed fall back to "unknown".
    /// </summary>
    private string GetDirectoryPath(LogCategories category)
    {
        return category switch
        {
            LogCategories.NetworkTransaction => "network_transaction",
            LogCategories.LegacyNetworkPerformance => "legacy_network_performance",
            LogCategories.NetworkPerformance => "network_performance",
            LogCategories.Exception => "exception",
            LogCategories.LocationBackgroundUpdate => "location_background",
            LogCategories.LocationForegroundUpdate => "location_foreground",
            LogCategories.LocationMonitor => "location_monitor",
            LogCategories.EventAnalytics => "event_analytics",
            LogCategories.ScreenAnalytics => "screen_analytics",
            LogCategories.FileShare => "file_share",
            _ => "unknown"
        };
    }
    
    /// <summary>
    /// Transaction and exception names include the time of day, while performance and all other
    /// categories use only the UTC date, so they produce the same name throughout a UTC day. A
    /// suffix goes before the extension: NetworkPerformance with "job_42_a" gives
    /// "p_&lt;date&gt;_job_42_a.txt".
    /// </summary>
    private string GetFileName(LogCategories category, string? suffix = null)
    {
        var filename = category switch
        {
            LogCategories.NetworkTransaction => $"t_{DateTime.UtcNow:yyyyMMddhhmmsss}",
            LogCategories.LegacyNetworkPerformance => $"p_{DateTime.UtcNow:yyyyMMdd}",
            LogCategories.NetworkPerformance => $"p_{DateTime.UtcNow:yyyyMMdd}",
            LogCategories.Exception => $"e_{DateTime.UtcNow:yyyyMMddhhmmsss}",
            _ => $"log_{DateTime.UtcNow:yyyyMMdd}"
        };

        if (!string.IsNullOrEmpty(suffix))
        {
            filename += $"_{suffix}";
        }
        
        filename += ".txt";
        
        return filename;
    }
}
