/*
 * Returns true when the company or its SourceId is null, or when SourceId equals 0 or 99;
 * otherwise it returns false.
 */
namespace JalneTia.Common
{
    public static class CompanyInfoExtensions
    {
        public static bool ShouldCompleteSourceAndPhone(this CompanyInfo companyInfo)
        {
            if (companyInfo == null || companyInfo.SourceId == null)
                return true;

            return companyInfo.SourceId == 0 || companyInfo.SourceId == 99;
        }
    }
}
