/*
 * Extra sign-up details: company and login ids as strings, phone and company size, plus nullable
 * ids and consent flags where null means no value was given.
 */
namespace JalneTia
{
    public class SignUpAdditionalData
    {
        public string CompanyId { get; set; }
        public string LoginId { get; set; }
        public string Phone { get; set; }
        public string CompanySize { get; set; }
        public int? TrialSourceId { get; set; }
        public int? ProblemOptionId { get; set; }
        public int? IndustryId { get; set; }
        public int? CompanySizeMode { get; set; }
        public bool? MellatraCanContactNumber { get; set; }
        public bool? SmsConsent { get; set; }
    }
}
