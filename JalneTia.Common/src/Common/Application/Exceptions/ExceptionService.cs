/*
 * Reports exceptions to IExceptionClient with context about the current company, staff member,
 * application state and open views. The constructor registers GenerateAdditionalExceptionData as
 * the client's callback, so tags and custom data are read from the providers at the moment the
 * client asks for them. SendExceptionInBackground submits exceptions that callers caught and tags
 * them as handled. AttachUserInfoToException and DetachUserInfoFromException keep the client's
 * user identity in line with the current staff member's LoginId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatra.Core;
using Mellatra.Core.Application.Exceptions;
using Mellatra.Core.Infrastructure.Exceptions.Interfaces;
using Mellatra.Core.Infrastructure.Exceptions.Models;

namespace JalneTia.Common.Application.Exceptions
{

        public class ExceptionService : IExceptionService
    {
        private readonly IExceptionClient _exceptionClient;

        private readonly IApplicationInfoService _applicationInfoService;

        private readonly ICompanyInfoProvider _companyInfoProvider;

        private readonly ICurrentStaffMemberProvider _currentStaffMemberProvider;

        private readonly IUserActionLog _userActionLog;

        private readonly IViewModelStackProvider _viewModelStackProvider;

        public ExceptionService(
            IApplicationInfoService applicationInfoService,
            ICompanyInfoProvider companyInfoProvider,
            ICurrentStaffMemberProvider currentStaffMemberProvider,
            IExceptionClient exceptionClient,
            IUserActionLog userActionLog,
            IViewModelStackProvider viewModelStackProvider)
        {
            _exceptionClient = exceptionClient;

            // The callback reads the fields assigned below, so it is only usable once the
            // constructor has finished.
            _exceptionClient.AdditionalExceptionDataFunc = GenerateAdditionalExceptionData;

            _applicationInfoService = applicationInfoService;

            _companyInfoProvider = companyInfoProvider;

            _currentStaffMemberProvider = currentStaffMemberProvider;

            _userActionLog = userActionLog;

            _viewModelStackProvider = viewModelStackProvider;
        }

        private AdditionalExceptionData GenerateAdditionalExceptionData()
        {
            var tags = GetExceptionTags();
            var userCustomData = GetUserCustomData();

            // ComposeCustomData keeps the first value for each key, so any sources added to this
            // list take priority in list order.
            var combinedCustomData = ComposeCustomData([userCustomData]);

            // Added after composing with Add, which throws if a source already holds a
            // UserActionLog key; a null log becomes an empty string.
            combinedCustomData.Add("UserActionLog", _userActionLog.PrintLog() ?? string.Empty);

            var additionalExceptionData = new AdditionalExceptionData
            {
                AdditionalCustomData = combinedCustomData,
                AdditionalTags = tags
            };

            return additionalExceptionData;
        }

        public void SendExceptionInBackground(Exception exception, List<string> predefinedTags = null)
        {
            var tags = new ExceptionTagsList();

            // Caller tags are added as given, with no duplicate check; only AddTag removes
            // duplicates.
            if (predefinedTags != null)
            {
                tags.AddRange(predefinedTags);
            }

            // HandledException is always tagged, even when the caller passes no tags or passes it
            // already; AddTag skips duplicates.
            tags.AddTag(ExceptionTags.HandledException);

            var request = new SubmitExceptionRequest
            {
                Exception = exception,
                Tags = tags,
            };
            _exceptionClient.SubmitException(request);
        }

        public void AttachUserInfoToException()
        {
            var coreStaffMember = _currentStaffMemberProvider.StaffMember;

            // With no staff member or no LoginId, any identity attached earlier is cleared rather
            // than left in place.
            if (coreStaffMember?.LoginId == null)
            {
                DetachUserInfoFromException();
                return;
            }

            var exceptionClientUserInfo = new ExceptionClientUserInfo
            {
                UserIdentity = coreStaffMember.LoginId.ToString()
            };

            _exceptionClient.AttachUserInfo(exceptionClientUserInfo);
        }

        public void DetachUserInfoFromException()
        {
            _exceptionClient.DetachUserInfo();
        }

        /// <summary>
        /// Merges dictionaries in order with TryAdd, so the first value seen wins: {A:1} then {A:2}
        /// gives {A:1}.
        /// </summary>
        private Dictionary<string, string> ComposeCustomData(IEnumerable<Dictionary<string, string>> customDataList)
        {
            var combine = new Dictionary<string, string>();

            foreach (var customData in customDataList)
            {
                foreach (var key in customData.Keys)
                {
                    if (customData.TryGetValue(key, out var value))
                    {
                        combine.TryAdd(key, value);
                    }
                }
            }

            return combine;
        }

        /// <summary>
        /// Builds on the given list or a new one; with no current staff member it returns early,
        /// without the staff/customer tag or the application-state tag.
        /// </summary>
        private ExceptionTagsList GetExceptionTags(ExceptionTagsList existingTags = null)
        {
            if (existingTags == null)
            {
                existingTags = new ExceptionTagsList();
            }

            var staffMember = _currentStaffMemberProvider.StaffMember;
            if (staffMember is null) return existingTags;

            var email = staffMember.Email;
            if (!string.IsNullOrEmpty(email))
            {
                // A lower-cased substring match on the address picks the staff tag; any other
                // non-empty email gets the customer tag, and an empty one gets neither.
                var isMellatraMail = email.ToLower().Contains("@company-staff.example");

                existingTags.AddTag(isMellatraMail
                    ? ExceptionTags.MellatraStaff
                    : ExceptionTags.MellatraCustomer);
            }

            existingTags.AddTag(GetApplicationState());

            return existingTags;
        }

        /// <summary>
        /// If reading the app state throws, the report still gets a tag (ApplicationStateUnknown) rather
        /// than failing.
        /// </summary>
        private ExceptionTags GetApplicationState()
        {
            try
            {
                // A null info service counts as not active, giving ApplicationStateInactive.
                return _applicationInfoService?.IsApplicationActive ?? false
                    ? ExceptionTags.ApplicationStateActive
                    : ExceptionTags.ApplicationStateInactive;
            }
            catch
            {
                return ExceptionTags.ApplicationStateUnknown;
            }
        }

        /// <summary>
        /// Every lookup falls back to an empty string, so a missing company, staff member or role
        /// still yields all four keys.
        /// </summary>
        private Dictionary<string, string> GetUserCustomData()
        {
            var userCustomData = new Dictionary<string, string>()
            {
                {"CompanyId", _companyInfoProvider?.CompanyInfo?.Id.ToString() ?? string.Empty},
                {"StaffMemberId", _currentStaffMemberProvider?.StaffMember?.Id.ToString() ?? string.Empty},
                {"Role", _currentStaffMemberProvider?.StaffMember?.Role?.Name ?? string.Empty},
                {"Views", GetViewStacks()},
            };

            return userCustomData;
        }

        private string GetViewStacks()
        {
            // Any exception while describing the view stack becomes an empty string, so building
            // the report data does not fail.
            try
            {
                return _viewModelStackProvider?.ViewModelStack?.GetViewsInStackInfo() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A string list whose AddTag stores enum names and skips ones already present; the
        /// inherited Add and AddRange do no such check.
        /// </summary>
        private class ExceptionTagsList : List<string>
        {
            public void AddTag(ExceptionTags tag)
            {
                var tagNameString = tag.ToString();

                if (Contains(tagNameString))
                {
                    return;
                }

                Add(tagNameString);
            }
        }
    }

}
