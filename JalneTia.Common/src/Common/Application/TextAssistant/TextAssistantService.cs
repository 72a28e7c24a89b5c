/*
 * Sends writing-improvement and estimate-description requests to the server's TextAssistant
 * controller through the network service, and reports use of these features as SmartTools
 * analytics events. The two request methods build a NetworkRequest around the caller's request
 * object and hand back the body only when the status is successful. The analytics methods are
 * separate calls that no request method makes itself, so each caller decides when to log an event.
 * No state is shared beyond the two injected services.
 */
using JalneTia.Common.Application.TextAssistant.Enums;
using JalneTia.Common.Application.TextAssistant.Interfaces;
using JalneTia.Common.Application.TextAssistant.Models;
using Mellatra.Core.Infrastructure.Analytics;
using Mellatra.Core.Infrastructure.Analytics.Request;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia.Common.Application.TextAssistant;

/// <summary>
/// Calls the server-side TextAssistant controller and logs SmartTools analytics events for its
/// features.
/// </summary>
public class TextAssistantService : ITextAssistantService
{
    private INetworkService _networkService;

    private IAnalytics _analytics;

    public TextAssistantService(INetworkService networkService, IAnalytics analytics)
    {
        _networkService = networkService;
        _analytics = analytics;
    }

    /// <summary>
    /// Returns null on any unsuccessful status code, so callers must null-check the result rather
    /// than expect an exception.
    /// </summary>
    public async Task<TextAssistantResult> ImproveAsync(ImproveWritingRequest request)
    {
        // ControllerName and OperationName select the server endpoint, and the request object is
        // passed as Parameters. ExceptionTags label any logged exception with this service and
        // method.
        var networkRequest = new NetworkRequest
        {
            ControllerName     = "TextAssistant",
            OperationName      = "Improve",
            Parameters         = request,
            Timeout            = TimeSpan.FromMinutes(1),
            LogExceptions      = true,
            ExceptionTags      = ["TextAssistantService", "ImproveAsync"],
        };

        // The response body is read as a TextAssistantResult.
        var response = await _networkService.InvokeNetworkRequestAsync<TextAssistantResult, object>(networkRequest);

        // ResponseBody is read only when IsSuccessStatusCode is true; otherwise its content is
        // ignored.
        return response.IsSuccessStatusCode
            ? response.ResponseBody
            : null;
    }

    /// <summary>
    /// The label combines entity type and task context, for example "Note Job"; an unlisted
    /// shortcut throws ArgumentOutOfRangeException.
    /// </summary>
    public void SendImproveWritingAnalyticsEvent(
        ImproveWritingShortcut shortcut,
        EntityType entityType,
        TaskContext taskContext)
    {
        // Each shortcut maps to a fixed action name, for example ToneFriendly becomes
        // "ChangeToneToFriendly", while the category stays SmartTools for every shortcut.
        _analytics.SendEvent(new SendEventRequest
        {
            Category = "SmartTools",
            Action   = shortcut switch
            {
                ImproveWritingShortcut.ImproveWriting    => "ImproveWriting",
                ImproveWritingShortcut.SpellingGrammar   => "FixSpellingGrammar",
                ImproveWritingShortcut.ToneProfessional  => "ChangeToneToProfessional",
                ImproveWritingShortcut.ToneFriendly      => "ChangeToneToFriendly",
                ImproveWritingShortcut.ToneDirect        => "ChangeToneToDirect",
                ImproveWritingShortcut.Format            => "ImproveFormat",
                ImproveWritingShortcut.Elaborate         => "Elaborate",
                ImproveWritingShortcut.Summarise         => "Summarise",
                _ => throw new ArgumentOutOfRangeException(nameof(shortcut), shortcut, null),
            },
            Label    = $"{entityType} {taskContext}"
        });
    }

    /// <summary>
    /// Allows a one-minute timeout, the same as ImproveAsync, and also returns null on failure.
    /// </summary>
    public async Task<TextAssistantResult> GenerateEstimateDescriptionAsync(EstimateDescriptionRequest request)
    {
        // Same controller, parameters and settings as ImproveAsync; only OperationName and the
        // second exception tag differ.
        var networkRequest = new NetworkRequest
        {
            ControllerName = "TextAssistant",
            OperationName  = "GenerateEstimateDescription",
            Parameters     = request,
            Timeout        = TimeSpan.FromMinutes(1),
            LogExceptions  = true,
            ExceptionTags  = ["TextAssistantService", "GenerateEstimateDescriptionAsync"],
        };

        var response = await _networkService.InvokeNetworkRequestAsync<TextAssistantResult, object>(networkRequest);

        return response.IsSuccessStatusCode
            ? response.ResponseBody
            : null;
    }

    /// <summary>
    /// The label is built as in SendImproveWritingAnalyticsEvent, but the action is always
    /// "GenerateDescription", which matches none of the shortcut actions, so the two kinds of event
    /// can be told apart by action alone.
    /// </summary>
    public void SendGenerateDescriptionAnalyticsEvent(EntityType entityType, TaskContext taskContext)
    {
        _analytics.SendEvent(new SendEventRequest
        {
            Category = "SmartTools",
            Action   = "GenerateDescription",
            Label    = $"{entityType} {taskContext}"
        });
    }
}
