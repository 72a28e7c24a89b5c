/*
 * Holds the state of a session for ISessionInfoProvider: the login, the chosen company and the
 * list of companies, device-authentication and lockout settings, and assigned test groups. It also
 * holds feature flags and entitlements and Zendesk JWT tokens. It only stores values that other
 * code sets.
 */
using System;
using System.Collections.Generic;
using JalneTia.Common.Application.Company.Models;

namespace JalneTia
{
    public class SessionInfo : ISessionInfoProvider
    {
        public bool IsAuthenticated { get; set; }
        public Guid LoginId { get; set; }
        public Guid? CompanyId { get; set; }
        public Guid? SessionId { get; set; }
        public Guid? PartnerId { get; set; }
        public bool IsAutoLoginSession { get; set; }
        public CompanyInfo[] Companies { get; set; }
        public bool ChangePassword { get; set; }
        public string ExpiresOn { get; set; }
        public List<TestGroup> TestsAssigned { get; set; }
        public int PaymentRunAttempts { get; set; }
        public bool IsBrandNewUser { get; set; }
        public Type LeftOutOnboardingPage { get; set; }
        /// <summary>
        /// Feature flags keyed by name; a missing key is not the same as a false value.
        /// </summary>
        public Dictionary<string, bool> EnabledFeatures { get; set; }
        public Mellatra.Core.Application.FeatureAccess.Models.FeatureEntitlementInfo FeatureEntitlements { get; set; }
        public Guid? DeviceId { get; set; }
        public bool IsLockedOut { get; set; }
        /// <summary>
        /// Starts at AppSettings.DefaultLockoutTime, so a session that never sets it still carries
        /// that value.
        /// </summary>
        public int LockoutTime { get; set; } = AppSettings.DefaultLockoutTime;
        public bool RequireDeviceAuthentication { get; set; }
        public bool DeviceAuthenticationEnrolmentRequired { get; set; }
        public bool AllowSkipDeviceAuthenticationEnrolment { get; set; }
        public string ZendeskJwtToken { get; set; }        
        public string ZendeskJwtTokenWithEmail { get; set; }
    }
}
