/*
 * Holds a company's subscription, billing and partner settings as plain properties, with a few
 * flags computed from them. SubscriptionType is an int compared against SubscriptionTypePriceGroup
 * values, and BilledBy is a byte read as a CompanyBillingMode.
 */
namespace JalneTia
{
    using System;

    public class CompanyInfo
    {
        public Guid Id { get; set; }
        public string CompanyName { get; set; }
        public int SubscriptionType { get; set; }
        public int SubscriptionUsers { get; set; }
        public int SubscriptionNoAccessUsers { get; set; }
        public DateTime TrialExpires { get; set; }
        public int PaymentRunAttempts { get; set; }
        public string PaymentFailureError { get; set; }
        public Guid? PartnerId { get; set; }
        public Guid? PartnerSubscriptionInvoiceId { get; set; }
        public bool IsPartnerChild { get; set; }
        public int? IndustryId { get; set; }
        public int? SourceId { get; set; }
        public string PhoneNumber { get; set; }
        public bool PartnerCollectsCustomersPayments => IsPaymentCollectedByPartner();
        public byte? BilledBy { get; set; }
        public int? CompanySize { get; set; }
        public SubscriptionSeatsManagementMode SubscriptionSeatsManagementMode { get; set; }
        public int? BillingCyclePeriod { get; set; }
        public decimal? SMSPrice { get; set; }

        public Guid? AccountOwnerLoginId { get; set; }

        public bool IsDemo => SubscriptionType == (int)SubscriptionTypePriceGroup.Demo;
        public bool IsTrial => SubscriptionType == (int)SubscriptionTypePriceGroup.Trial;
        public bool IsFreemium => SubscriptionType == (int)SubscriptionTypePriceGroup.Freemium;

        /// <summary>
        /// True only when seats are managed automatically and the billing cycle is monthly. A null
        /// BillingCyclePeriod counts as monthly, so Automatic with no period set yields true, while
        /// Automatic with any other period yields false.
        /// </summary>
        public bool UsesAutomaticSubscriptionUpdateMode =>
            SubscriptionSeatsManagementMode == SubscriptionSeatsManagementMode.Automatic &&
            BillingCyclePeriod.GetValueOrDefault((int)BillingCyclePeriodType.Monthly) == (int)BillingCyclePeriodType.Monthly;
        
        private bool IsPaymentCollectedByPartner()
        {
            // A null BilledBy gives false. Otherwise the byte is mapped onto CompanyBillingMode,
            // so a value with no matching member simply fails the comparison.
            return BilledBy is not null && (CompanyBillingMode)Enum.ToObject(typeof(CompanyBillingMode), BilledBy) == CompanyBillingMode.BilledByPartner;
        }
    }
}
