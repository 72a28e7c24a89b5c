/*
 * Reports exceptions to Sentry through the IExceptionClient contract. AttachUserInfo and
 * DetachUserInfo set or clear the user on the shared Sentry scope, so later captures carry that
 * identity until it is cleared. SubmitException sends one exception with its own tags and extra
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sentry;
using Mellatra.Core.Infrastructure.Exceptions.Interfaces;
using Mellatra.Core.Infrastructure.Exceptions.Models;

namespace Mellatra.Core.Infrastructure.Exceptions;

public class SentryExceptionClient : IExceptionClient
{
    public Func<AdditionalExceptionData> AdditionalExceptionDataFunc { get; set; }

    public void AttachUserInfo(ExceptionClientUserInfo userInfo)
    {
        // Only UserIdentity is copied into the Sentry user; other user fields stay empty.
        SentrySdk.ConfigureScope(scope => { scope.User = new SentryUser { Id = userInfo.UserIdentity }; });
    }

    public void DetachUserInfo()
    {
        SentrySdk.ConfigureScope(scope => { scope.User = null; });
    }
    
    public void SubmitException(SubmitExceptionRequest request)
    {
       
        // The callback shapes a scope for this capture only, so these tags and extras don't carry
        // over to later events.
        SentrySdk.CaptureException(request.Exception, scope =>
        {
            SetTags(scope, request.Tags);
            SetCustomData(scope, request.CustomData);
        });
    }
    
    private void SetTags(Scope scope, IEnumerable<string> tags)
    {
        // Each label becomes a tag whose key and value are both the label text, so the tag's
        // presence is what carries meaning. A null Tags list attaches nothing, like CustomData.
        if (tags == null)
        {
            return;
        }

        var tagData = tags.Select(tag => new KeyValuePair<string, string>(tag, tag)).ToList();
        scope.SetTags(tagData);
    }
    
    private void SetCustomData(Scope scope, Dictionary<string, string> customData)
    {
        if (customData == null)
        {
            return;
        }

        // Each entry becomes an extra under its own key, for example {"orderId": "42"} yields
        // extra orderId = "42".
        foreach (var customDataKey in customData.Keys)
        {
            if (customData.TryGetValue(customDataKey, out var value))
            {
                scope.SetExtra(customDataKey, value);
            }
        }
    }
}
