/*
 * Reports exceptions and controls whether user information is attached to those reports.
 */
using Mellatra.Core.Application.Authentication.Interfaces;
using Mellatra.Core.Application.Freemium.Interfaces;
using Mellatra.Core.Application.GeoLocation;
using Mellatra.Core.Application.Migration.Steps;
using Mellatra.Core.Application.Navigation.Interfaces;
using Mellatra.Core.Application.Sessions.Interfaces;
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.SystemOptions.Interfaces;

namespace Mellatra.Core;

public interface IExceptionService
{
    /// <summary>
    /// BaseFileProcessingService calls this for unexpected processing failures; predefinedTags
    /// defaults to null when no tags are given.
    /// </summary>
    void SendExceptionInBackground(Exception exception, List<string>? predefinedTags = null);
    void AttachUserInfoToException();
    void DetachUserInfoFromException();
}
