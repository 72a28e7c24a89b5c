/*
 * Settable session state: authentication flag, the login, company, session, partner and device
 * ids, and the available companies. It also holds password-change and lockout state, assigned test
 * groups, feature flags and entitlements, onboarding progress, device authentication requirements,
 * and Zendesk JWT tokens.
 */
using System;
using System.Collections.Generic;
using JalneTia.Common.Application.Company.Models;
using Mellatra.Core.Application.FeatureAccess.Models;

namespace JalneTia
{
    public interface ISessionInfoProvider
    {
        bool IsAuthenticated { get; set; }
        Guid LoginId { get; set; }
        /// <summary>
        /// CompanyId, SessionId and PartnerId are nullable Guids, unlike LoginId, so code must
        /// handle them being unset.
        /// </summary>
        Guid? CompanyId { get; set; }
        Guid? SessionId { get; set; }
        Guid? PartnerId { get; set; }
        bool IsAutoLoginSession { get; set; }
        CompanyInfo[] Companies { get; set; }
        bool ChangePassword { get; set; }
        /// <summary>
        /// ExpiresOn is a string, not a DateTime, so comparing it needs parsing first.
        /// </summary>
        string ExpiresOn { get; set; }
        List<TestGroup> TestsAssigned { get; set; }
        int PaymentRunAttempts { get; set; }
        bool IsBrandNewUser { get; set; }
        /// <summary>
        /// Stores a page Type rather than an instance.
        /// </summary>
        Type LeftOutOnboardingPage { get; set; }
        /// <summary>
        /// Maps a feature name to a bool; the dictionary indexer throws for a missing name, so
        /// TryGetValue avoids that.
        /// </summary>
        Dictionary<string, bool> EnabledFeatures { get; set; }
        FeatureEntitlementInfo FeatureEntitlements { get; set; }
        Guid? DeviceId { get; set; }
        bool IsLockedOut { get; set; }
        /// <summary>
        /// LockoutTime is a plain int; IsLockedOut is a separate flag.
        /// </summary>
        int LockoutTime { get; set; }
        bool RequireDeviceAuthentication { get; set; }
        bool DeviceAuthenticationEnrolmentRequired { get; set; }
        bool AllowSkipDeviceAuthenticationEnrolment { get; set; }
        string ZendeskJwtToken { get; set; }
        string ZendeskJwtTokenWithEmail { get; set; }
    }
}
