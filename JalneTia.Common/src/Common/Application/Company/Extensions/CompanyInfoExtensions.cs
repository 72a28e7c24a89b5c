/*
 * Read-only predicates over a CompanyInfo that classify its subscription, billing and setup state
 * by comparing fields with fixed codes. None of them changes the object, and only
 * ShouldCompleteSourceAndPhone accepts a null instance; the others read its fields directly.
 */
using JalneTia.Common.Application.Company.Enumerations;
using JalneTia.Common.Application.Company.Models;

namespace JalneTia.Common.Application.Company.Extensions
{
    using CompanyInfo = JalneTia.Common.Application.Company.Models.CompanyInfo;

    public static class CompanyInfoExtensions
    {
        public static bool IsDemo(this CompanyInfo companyInfo)
        {
            return companyInfo.SubscriptionType == 2;
        }

        public static bool IsTrial(this CompanyInfo companyInfo)
        {
            return companyInfo.SubscriptionType == 1;
        }

        public static bool IsPaid(this CompanyInfo companyInfo)
        {
            return companyInfo.SubscriptionType == 3;
        }

        public static bool IsFreemium(this CompanyInfo companyInfo)
        {
            return companyInfo.SubscriptionType == 4;
        }

        public static bool IsPaymentCollectedByPartner(this CompanyInfo companyInfo)
        {
            // A null BilledBy gives false without any comparison; the pattern both tests for a
            // value and unwraps it into billedBy.
            if (companyInfo.BilledBy is not byte billedBy)
            {
                return false;
            }

            return billedBy == 1;
        }

        public static bool ShouldCompleteSourceAndPhone(this CompanyInfo companyInfo)
        {
            // True when the instance itself is null or SourceId is null, 0 or 99; SourceId 5, for
            // example, gives false.
            return companyInfo == null || companyInfo.SourceId == null || companyInfo.SourceId == 0 || companyInfo.SourceId == 99;
        }

        public static bool UsesAutomaticSubscriptionUpdateMode(this CompanyInfo companyInfo)
        {
            // A null BillingCyclePeriod counts as 1, so Automatic mode with no period set passes,
            // while Automatic with period 12 does not.
            return companyInfo.SubscriptionSeatsManagementMode == SubscriptionSeatsManagementMode.Automatic && companyInfo.BillingCyclePeriod.GetValueOrDefault(1) == 1;
        }
    }
}
