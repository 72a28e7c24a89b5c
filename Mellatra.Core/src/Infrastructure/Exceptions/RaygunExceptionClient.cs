/*
 * Sends exceptions to Raygun and adds app-wide tags and custom data to each report the client
 * sends. The constructor subscribes OnSendingException to the client's SendingMessage event, so
 * every outgoing message passes through it before it leaves. Dispose removes that subscription.
 * AdditionalExceptionDataFunc is called at send time, so the data reflects the app state at that
 * moment. User identity is stored on the user provider and stays in effect for later reports until
 * it is replaced.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Mindscape.Raygun4Net;
using Raygun4Maui;
using Mellatra.Core.Application.Common.Helpers.Dictionary;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;
using Mellatra.Core.Infrastructure.Exceptions.Interfaces;
using Mellatra.Core.Infrastructure.Exceptions.Models;

namespace Mellatra.Core.Infrastructure.Exceptions
{
    public class RaygunExceptionClient : IExceptionClient, IDisposable
    {
        private readonly RaygunClient _client;
        private readonly IRaygunMauiUserProvider _userProvider;

        /// <summary>
        /// Optional supplier called once per outgoing report; when it is null, reports go out
        /// unchanged. Its result must carry non-null AdditionalTags and AdditionalCustomData,
        /// because both are enumerated without checks.
        /// </summary>
        public Func<AdditionalExceptionData> AdditionalExceptionDataFunc { get; set; }

        public RaygunExceptionClient(RaygunClient client,
            IRaygunMauiUserProvider userProvider)
        {
            _client = client;
            _client.SendingMessage += OnSendingException;
            _userProvider = userProvider;
        }

        /// <summary>
        /// A null or empty UserIdentity is treated as signing out and switches reports to the
        /// anonymous user. Otherwise the identity serves as both the identifier and the UUID. The
        /// request itself must not be null.
        /// </summary>
        public void AttachUserInfo(ExceptionClientUserInfo request)
        {
            if (string.IsNullOrEmpty(request.UserIdentity))
            {
                DetachUserInfo();
                return;
            }

            _userProvider.SetUser(new RaygunIdentifierMessage(request.UserIdentity)
            {
                IsAnonymous = false,
                UUID = request.UserIdentity
            });
        }

        /// <summary>
        /// Replaces any attached user with an anonymous placeholder instead of leaving no user set.
        /// </summary>
        public void DetachUserInfo()
        {
            _userProvider.SetUser(new RaygunIdentifierMessage("Anonymous user")
            {
                IsAnonymous = true
            });
        }

        public void SubmitException(SubmitExceptionRequest request)
        {
            // Null tags are passed on as a null array. The send runs in the background, so this
            // call does not wait for delivery.
            _client.SendInBackground(request.Exception, request.Tags?.ToArray(), request.CustomData);
        }

        private void OnSendingException(object sender, RaygunSendingMessageEventArgs e)
        {
            if (AdditionalExceptionDataFunc == null) return;
            var additionalExceptionData = AdditionalExceptionDataFunc();
            var tags = new System.Collections.Generic.List<string>();
            // Tags already on the message come first, then the additional tags, with duplicates
            // kept; e.g. ["api"] plus ["v2"] yields ["api", "v2"].
            if (e.Message.Details.Tags?.Any() ?? false)
            {
                tags.AddRange(e.Message.Details.Tags.ToList());
            }
            
            tags.AddRange(additionalExceptionData.AdditionalTags);
            var userCustomData = new System.Collections.Generic.Dictionary<object, object>();
            // String keys and values are boxed to object to match the object-keyed UserCustomData
            // of the report.
            var additionalCustomData = additionalExceptionData.AdditionalCustomData.Keys.ToDictionary(
                additionalCustomDataKey => (object)additionalCustomDataKey,
                additionalCustomDataKey => (object)additionalExceptionData.AdditionalCustomData[additionalCustomDataKey]);
            // The additional data is added before the custom data already on the message.
            if (additionalCustomData.Count > 0)
            {
                userCustomData.AddRange((IDictionary<object, object>)additionalCustomData);
            }
            // Custom data on the message may be null, and is then treated as empty.
            var presetUserData = e.Message.Details.UserCustomData ?? new System.Collections.Generic.Dictionary<object, object>();
            if (presetUserData.Count > 0)
            {
                userCustomData.AddRange(presetUserData);
            }

            // Both collections are replaced, not appended to, so the merged versions are what gets
            // sent.
            e.Message.Details.Tags = tags;
            e.Message.Details.UserCustomData = userCustomData;
        }
        
        public void Dispose()
        {
            // Unsubscribes so the client stops calling back into this instance once it is
            // disposed.
            _client.SendingMessage -= OnSendingException;
        }
    }
}
