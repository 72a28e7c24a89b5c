/*
 * Holds a company's GDPR opt-in flag, phone number and per-channel consent answers. A null answer
 * means the question has not been answered yet. The non-nullable wrapper properties read null as
 * false and write straight through. The grouped email properties set several flags at once and
 * read true only when all of them are true. ShowGDPRConfirmationPage decides from those nulls
 * whether answers are still missing, while Equals compares the raw nullable values.
 */
using System;

namespace Mellatra
{
    public class GDPRConsentInfo
    {
        public GDPRConsentInfo()
        {
            
        }

        /// <summary>
        /// Copies the fields and turns every unanswered consent into false.
        /// ShowGDPRConfirmationPage on the copy therefore always returns false, and the copy is not
        /// Equal to a source that had any null flag.
        /// </summary>
        public GDPRConsentInfo(GDPRConsentInfo gDPRConsentInfo)
        {
            CompanyId = gDPRConsentInfo.CompanyId;
            IsGdprOptIn = gDPRConsentInfo.IsGdprOptIn;
            PhoneNumber = gDPRConsentInfo.PhoneNumber;
            SmsConsent = gDPRConsentInfo.SmsConsent ?? false;
            CallConsent = gDPRConsentInfo.CallConsent ?? false;
            EmailSalesConsent = gDPRConsentInfo.EmailSalesConsent ?? false;
            EmailSuccessConsent = gDPRConsentInfo.EmailSuccessConsent ?? false;
            EmailProdConsent = gDPRConsentInfo.EmailProdConsent ?? false;
            EmailCustConsent = gDPRConsentInfo.EmailCustConsent ?? false;
            EmailTrialConsent = gDPRConsentInfo.EmailTrialConsent ?? false;
        }

        public Guid CompanyId { get; set; }
        public bool IsGdprOptIn { get; set; }
        public string PhoneNumber { get; set; }

        #region SMS Stuff
        public bool? SmsConsent { get; set; }
        public bool SmsConsentValue { get => SmsConsent ?? false; set => SmsConsent = value; }

        #endregion

        #region Call Stuff
        public bool? CallConsent { get; set; }
        public bool CallConsentValue { get => CallConsent ?? false; set => CallConsent = value; }
        #endregion

        #region Email Stuff
        public bool? EmailSalesConsent { get; set; }
        public bool? EmailSuccessConsent { get; set; }
        public bool EmailSalesSuccessConsent
        {
            // Both flags must be true: Sales true with Success null gives false.
            get => (EmailSalesConsent ?? false) ? (EmailSuccessConsent ?? false) : false;
            set
            {
                EmailSalesConsent = value;
                EmailSuccessConsent = value;
            }
        }

        public bool? EmailTrialConsent { get; set; }
        public bool? EmailCustConsent { get; set; }
        public bool? EmailProdConsent { get; set; }
        public bool EmailTrialCustProdConsent
        {
            // The nested conditionals need all three flags to be true; a null in any of them gives
            // false.
            get => (EmailTrialConsent ?? false) ? (EmailCustConsent ?? false) ? (EmailProdConsent ?? false) : false : false;
            set
            {
                EmailTrialConsent = value;
                EmailCustConsent = value;
                EmailProdConsent = value;
            }
        }

        #endregion

        public bool Equals(GDPRConsentInfo other)
        {
            bool basic = CompanyId.Equals(other.CompanyId) && IsGdprOptIn == other.IsGdprOptIn && PhoneNumber == other.PhoneNumber;
            // A nullable comparison treats null and false as different, so an unanswered flag
            // never matches a false one.
            bool email = (EmailSalesConsent == other.EmailSalesConsent) && (EmailSuccessConsent == other.EmailSuccessConsent) &&
                        (EmailCustConsent == other.EmailCustConsent) && (EmailTrialConsent == other.EmailTrialConsent) && (EmailProdConsent == other.EmailProdConsent);

            bool communication = (CallConsent == other.CallConsent) && (SmsConsent == other.SmsConsent);

            return basic && email && communication;
        }

        public bool ShowGDPRConfirmationPage()
        {
            if (!IsGdprOptIn)
                return false;

            // This is true only when every email question has an answer, whatever that answer is.
            bool emailConsented = (EmailSalesConsent != null)
                && (EmailSuccessConsent !=null)
                && (EmailTrialConsent != null)
                && (EmailCustConsent != null)
                && (EmailProdConsent != null);
            
            bool phoneNumber = !string.IsNullOrEmpty(PhoneNumber);
            // Call and SMS answers are needed only when a phone number exists. With an empty
            // number this is true even if both are null.
            bool providedSmsAndCall = phoneNumber
                ? ((CallConsent != null) && (SmsConsent != null))
                : true;

            // For example, opted in with every email flag set, phone "0400" and SMS still null
            // gives true, so the page is shown.
            return !emailConsented || !providedSmsAndCall;
        }
    }
}
