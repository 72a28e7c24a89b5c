/*
 * Sends one analytics event per call, with no result returned.
 */
using Mellatra.Core.Infrastructure.Analytics.Request;

namespace Mellatra.Core.Infrastructure.Analytics;

public interface IAnalytics
{
    void SendEvent(SendEventRequest request);
}
