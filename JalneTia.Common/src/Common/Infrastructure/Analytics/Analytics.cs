/*
 * Forwards an analytics event to the app-wide analytics service, split into category, action,
 * label and value.
 */
using Mellatra.Core.Infrastructure.Analytics;
using Mellatra.Core.Infrastructure.Analytics.Request;

namespace JalneTia.Common.Infrastructure.Analytics;

public class Analytics : IAnalytics
{
    public void SendEvent(SendEventRequest request)
    {
        ServiceManager.Current.AnalyticsService.SendEvent(request.Category, request.Action, request.Label, request.Value);
    }
}
