/*
 * Turns absolute deep-link URLs into in-app navigation. HandleDeepLink parses the query string
 * with ParseUriParams, then switches on the URI path. Scheduler links load an appointment by id
 * and attach it to the default domain context before showing it. Connect links accept an
 * invitation through HandleNewConnectionInvitation, and connection links open the connections
 * view; both are gated by the feature access service. Upgrade links convert a freemium company to
 * a trial. Every navigation goes through the main view model of the current app context, and
 * unparseable URLs or unlisted paths are ignored without feedback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia
{
    /// <summary>
    /// Handles system uri navigation
    /// </summary>
    public class DeepLinkHandler : IDeepLinkHandler
    {
        private readonly IFeatureAccessService _featureAccessService;

        /// <summary>
        /// Read from AppContext.Current on every access rather than stored, so the view model used
        /// is whichever one is current when a link is handled.
        /// </summary>
        private static MainViewModel MainViewModel => AppContext.Current.MainViewModel;

        /// <inheritdoc/>
        public DeepLinkHandler(IFeatureAccessService featureAccessService)
        {
            _featureAccessService = featureAccessService;
        }

        /// <inheritdoc/>
        public async Task HandleDeepLink(string deepLinkUrl)
        {
            // Relative or malformed strings fail TryCreate, and the method returns without doing
            // anything.
            if (Uri.TryCreate(deepLinkUrl, UriKind.Absolute, out var uri))
            {
                var parameters = ParseUriParams(uri);

                switch (uri.AbsolutePath)
                {
                    case "/scheduler":
                    case "/scheduler/":
                        // A missing id and an id that does not parse as a Guid both fall back to
                        // the plain scheduler view.
                        if (parameters.TryGetValue("id", out var scheduleItemId) && Guid.TryParse(scheduleItemId, out var scheduleItemIdGuid))
                        {
                            var scheduleItemEntity = await GetAppointment(scheduleItemIdGuid);
                            if (scheduleItemEntity != null)
                            {
                                // The instance returned by Attach, not the fetched one, is what
                                // the views receive.
                                var attachedScheduleItemEntity = MellatraDomainContext.Default.ScheduleItems.Attach(scheduleItemEntity);
                                // Only the presence of the key matters, so a link such as
                                // ?id=<guid>&response with no value still opens the appointment
                                // itself instead of the scheduler.
                                if (parameters.ContainsKey("response"))
                                {
                                    await OpenAppointment(attachedScheduleItemEntity);
                                }
                                else
                                {
                                    GoToScheduler(attachedScheduleItemEntity);
                                }
                            }
                            else
                            {
                                // Appointment not available, so navigate to the scheduler
                                GoToScheduler();
                            }
                        }
                        else
                        {
                            GoToScheduler();
                        }
                        break;
                    case "/connect":
                        if (!_featureAccessService.IsConnectionsAvailable())
                        {
                            // Not available for this tier.
                            return;
                        }
                        // Each failure path in HandleNewConnectionInvitation alerts the user
                        // itself, so nothing more happens here when isConnected is false. On
                        // success, a null item means no schedule items were copied.
                        var (isConnected, scheduleItem) = await HandleNewConnectionInvitation(parameters);
                        if (isConnected)
                        {
                            if (scheduleItem == null)
                            {
                                GoToConnections();
                            }
                            else
                            {
                                GoToScheduler(scheduleItem);
                            }
                        }
                        break;
                    case "/connections":
                    case "/connections/":
                        if (!_featureAccessService.IsConnectionsAvailable())
                        {
                            // Not available for this tier.
                            return;
                        }
                        GoToConnections();
                        break;
                    case "/account/upgradetotrial":
                    case "/account/upgradetotrial/":
                        // The null-conditional makes missing company info count as not freemium.
                        if (AppContext.Current.CompanyInfo?.IsFreemium() == true)
                        {
                            await MainViewModel.ConvertToTrial(false);
                        }
                        break;
                }
            }
        }

        private async Task<(bool IsConnected, ScheduleItemEntity ScheduleItem)> HandleNewConnectionInvitation(Dictionary<string, string> parameters)
        {
            // Only the presence of id is checked. Its value, which is null when the link has "id"
            // without "=", goes straight to AcceptInvite.
            if (!parameters.TryGetValue("id", out var invitationCode))
            {
                // Invalid invitation code, bail out
                await ServiceManager.Current.UserInterfaceService.AlertAsync(string.Empty, AppStrings.InvalidLink, false);
                return (false, null);
            }

            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();
            var (connectionResult, errorResult) = await ConnectionRequests.AcceptInvite(invitationCode);
            // On this path the alert is awaited before the busy indicator is hidden, so the
            // indicator stays up until the dialog is dismissed.
            if (errorResult != null)
            {
                // This dialog highlights the error in the connection
                await ServiceManager.Current.UserInterfaceService.AlertAsync(string.Empty, errorResult.Value.ReasonText, false);
                ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
                return (false, null);
            }

            // Attach result to main context, the context of the invoked accept invite call was done in a deeplink context
            connectionResult.AttachToDomainContext(MellatraDomainContext.Default);
            // The copied item with the earliest start time becomes the navigation target.
            // FirstOrDefault gives null when nothing was copied.
            var firstCopiedSheduleItem = connectionResult.ScheduleItemsCopied.OrderBy(s => s.StartTime).FirstOrDefault();
            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();

            // find if the connected colleague exists
            var connectedColleague = MellatraDomainContext.Default.ActiveConnections.FirstOrDefault(c => c.LoginId == connectionResult.Connection?.InviterId);
            if (connectedColleague == null)
            {
                // The search tries the inviter's login id first, then the invitee's. By the time
                // the fallback alert below shows, the busy indicator is already hidden.
                connectedColleague = MellatraDomainContext.Default.ActiveConnections.FirstOrDefault(c => c.LoginId == connectionResult.Connection?.InviteeId);
                if (connectedColleague == null)
                {
                    // This shouldn't happen since we are connecting
                    await ServiceManager.Current.UserInterfaceService.AlertAsync(string.Empty, AppStrings.NetworkErrorMessage, false);
                    return (false, null);
                }
            }
            MainViewModel.ShowBannerPopup(BannerPopupType.Success, AppStrings.ConnectionSuccessMessage,
                string.Format(AppStrings.ConnectedToPersonFromCompany, connectedColleague.FullName, connectedColleague.Company.CompanyName));
            return (true, firstCopiedSheduleItem);
        }

        private void GoToScheduler(ScheduleItemEntity scheduleItem = null)
            => MainViewModel.ShowSchedulerInModal(scheduleItem);

        private async Task OpenAppointment(ScheduleItemEntity scheduleItem)
            => await MainViewModel.ShowAppointmentInModal(scheduleItem);

        private void GoToConnections()
            => MainViewModel.ShowConnectionsInModal();

        private async Task<ScheduleItemEntity> GetAppointment(Guid appointmentId)
        {
            // The busy indicator brackets the request. A null result makes HandleDeepLink fall
            // back to the plain scheduler.
            ServiceManager.UserInterfaceService.ShowBusyIndicator();
            var scheduleItemEntity = await SchedulerRequests.GetScheduleItemByEntityMappingId(appointmentId);
            ServiceManager.UserInterfaceService.HideBusyIndicator();

            return scheduleItemEntity;
        }

        private Dictionary<string, string> ParseUriParams(Uri uri)
        {
            // Example: "?id=abc&response" gives id=abc and response=null. Only keyValue[1] is
            // kept, so "a=b=c" yields b, and nothing is unescaped. An empty query gives a single
            // entry with an empty key.
            var queryParams = uri.Query.TrimStart('?').Split('&')
                .Select(param =>
                {
                    var keyValue = param.Split('=');
                    return new { Key = keyValue[0], Value = keyValue.Length > 1 ? keyValue[1] : null };
                });

            var parameters = new Dictionary<string, string>();
            foreach (var parameter in queryParams)
            {
                // A repeated key keeps its last value, where Add alone would throw.
                if (parameters.ContainsKey(parameter.Key))
                {
                    parameters[parameter.Key] = parameter.Value;
                }
                else
                {
                    parameters.Add(parameter.Key, parameter.Value);
                }
            }

            return parameters;
        }
    }
}
