using Mellatra.Core.Application.Freemium.Interfaces;

namespace JalneTia;

/// <summary>
/// The scheduler as shown on the free plan: the same schedule, with a banner promoting the trial
/// and the referral reward until the user dismisses it.
/// </summary>
public class FreemiumSchedulerViewModel : SchedulerViewModel
{
    private readonly IFreemiumService _freemiumService;

    public FreemiumSchedulerViewModel(IWorkspace workspace, JobEntity job) : base(workspace, job)
    {
        _freemiumService = AppContext.GetService<IFreemiumService>();
    }

    /// <summary>
    /// Shown only to companies on the free plan, and only while not dismissed.
    /// </summary>
    public bool ShowFreemiumBanner => _freemiumService.IsFreemium && _freemiumService.ShowPromotionalBanner;

    public string ReferralRewardAmount => _freemiumService.ReferralRewardAmount;

    public void OnFreemiumBannerDismissed()
    {
        _freemiumService.ShowPromotionalBanner = false;
        RaisePropertyChanged(nameof(ShowFreemiumBanner));
    }
}
