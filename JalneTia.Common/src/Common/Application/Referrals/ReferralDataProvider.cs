/*
 * Exposes the company's referral code, referral link and referral reward. Empty strings are
 * returned where company info, code or reward is missing. Each property reads its source again on
 * every access, so values follow later changes.
 */
using JalneTia.Common.Application.Referrals.Interfaces;

namespace JalneTia.Common.Application.Referrals;

public class ReferralDataProvider : IReferralDataProvider
{
    private readonly ICompanyInfoProvider _companyInfoProvider;
    
    private readonly IStartupDataProvider _startupDataProvider;

    public ReferralDataProvider(ICompanyInfoProvider companyInfoProvider, IStartupDataProvider startupDataProvider)
    {
        _companyInfoProvider = companyInfoProvider;
        _startupDataProvider = startupDataProvider;
    }
    
    public string ReferralCode => _companyInfoProvider?.CompanyInfo?.ReferralCode ?? "";
    
    /// <summary>
    /// The referral code is formatted into AppStrings.ReferralBaseUrl. With no code, an empty
    /// string is inserted instead.
    /// </summary>
    public string ReferralLink => string.Format(AppStrings.ReferralBaseUrl, ReferralCode);
    
    public string ReferralReward => _startupDataProvider.ReferralReward ?? "";
}
