/*
 * Categories for logged events, covering network, exceptions, location updates, analytics and file
 * sharing.
 */
namespace Mellatra.Core.Application.Loggers.Enumerations;

public enum LogCategories
{
    Generic,
    NetworkTransaction,
    LegacyNetworkPerformance,
    NetworkPerformance,
    Exception,
    LocationForegroundUpdate,
    LocationBackgroundUpdate,
    LocationMonitor,
    ScreenAnalytics,
    EventAnalytics,
    FileShare
}
