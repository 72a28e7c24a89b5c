/*
 * Defines the request payloads sent for paged searches, enquiry and customer lookups, certificate
 * sequence reverts, login and sign-up. Paged queries share search, sort and page fields from
 * ApiQueryParams, which the subclasses extend. Login parameters are captured once at construction,
 * while the other payloads are filled in by the caller.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
    public class ApiQueryParams : IPaginationParameters
    {
        public string SearchQuery { get; set; }
        public int Sort { get; set; }
        /// <summary>
        /// PageSize and PageIndex supply the paging values of IPaginationParameters; no range is
        /// checked here.
        /// </summary>
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
    }

    public class CertificateRevertSequenceQueryParams
    {
        public Guid StaffMemberId { get; set; }
        public string SerialNumber { get; set; }
    }

    public class EnquiryDetailDataQueryParams
    {
        public Guid EnquiryId { get; set; }
        public int MaxResults { get; set; }
    }

    public class EnquiryListApiQueryParams : ApiQueryParams
    {
        /// <summary>
        /// Both are nullable, so an unset enquiry or filter can be told apart from a zero or empty
        /// value.
        /// </summary>
        public Guid? EnquiryId { get; set; }
        public int? EnquiryListFilter { get; set; }
    }

    public class LoginRequestParams
    {
        public string Username { get; private set; }
        public string Password { get; private set; }
        public Guid? CompanyId { get; private set; }
        public DeviceInfo DeviceInfo { get; private set; }
        public DateTime ClientUtcNow { get; private set; }


        /// <summary>
        /// Fills every property from the arguments and current app state, and the private setters
        /// keep the values fixed afterwards outside this class. CompanyId is null when there is no
        /// session info. ClientUtcNow records the moment the object is built, not the moment it is
        /// sent.
        /// </summary>
        public LoginRequestParams(string userName, string password)
        {
            Username = userName;
            Password = password;
            CompanyId = AppContext.Current.SessionInfo?.CompanyId;
            DeviceInfo = ServiceManager.DeviceService.DeviceInfo;
            ClientUtcNow = DateTime.UtcNow;
        }
    }

    public class MatchCustomerQueryParams
    {
        public Guid EnquiryId { get; set; }
        public int MaxResults { get; set; }
    }

    public class SequenceNumberQueryParams : ApiQueryParams
    {
        public int SequenceNumber { get; set; }
    }

    public class SignUpRequestParams
    {
        public string Email { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
        public int CountryId { get; set; }
        public int? CountryStateId { get; set; }
        public string CompanyName { get; set; }
        public string Password { get; set; }
        public DateTime ClientUtcNow { get; set; }
        public string IANATimeZoneName { get; set; }
        public string Platform { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
        public string OriginalReferer { get; set; }
        public List<SignupAttributionTag> SignupAttributionTags { get; set; }
        public bool AcceptTermsOfUse { get; set; }
        public bool? GetEmailUpdatesAdviceOffers { get; set; }

        public TestGroup[] DefinedTestGroups { get; set; }
        public SecureSignUpInfo SecureSignUpInfo { get; set; }
    }

    public class SecureSignUpInfo
    {
        public string VerificationToken { get; set; }
    }
}
