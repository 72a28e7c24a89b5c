/*
 * Manages freemium state for the app: a promotional-banner flag kept in shared preferences under
 * the "Promotional" group and cached in memory after its first read. Freemium status, the referral
 * reward and trial conversion are read from, or handed off to, the global AppContext.
 */
using Mellatra.Core.Application.Freemium.Interfaces;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia.Common.Application.Freemium;

public class FreemiumService : IFreemiumService
{
    public bool ShowPromotionalBanner
    {
        get
        {
            if (_showPromotionalBanner is null)
            {
                // Read only once, while the cache is null; a missing stored value defaults to
                // true, so the banner shows until something sets it false.
                _showPromotionalBanner = _sharedPreferencesService.GetBoolean(ShowPromotionalBannerPreferenceKey, "Promotional") ?? true;
            }

            return _showPromotionalBanner.Value;
        }

        set
        {
            // The cache is updated with the stored value so later reads never go back to shared
            // preferences.
            _showPromotionalBanner = value;
            _sharedPreferencesService.SetBoolean(ShowPromotionalBannerPreferenceKey, value, "Promotional");
        }
    }

    /// <summary>
    /// Yields false, not null, when there is no company info.
    /// </summary>
    public bool IsFreemium => AppContext.Current.CompanyInfo?.IsFreemium() == true;
    public string ReferralRewardAmount => AppContext.Current.ReferralReward;

    private const string ShowPromotionalBannerPreferenceKey = "ShowPromotionalBanner";
    private readonly ISharedPreferencesService _sharedPreferencesService;
    private bool? _showPromotionalBanner;

    public FreemiumService(ISharedPreferencesService sharedPreferencesService)
    {
        _sharedPreferencesService = sharedPreferencesService;
    }

    public Task ConvertToTrialAsync()
    {
        return AppContext.Current.MainViewModel.ConvertToTrial(false);
    }
}
