/*
 * Logs an event under a category with optional key-value custom data, and clears logs.
 */
using Mellatra.Core.Application.Loggers.Enumerations;

namespace Mellatra.Core.Application.Loggers.Interfaces;

public interface ILogService
{
    void LogEvent(LogCategories category, string eventDescription, 
        Dictionary<string, string>? customData = null);

    void Clear();
}
