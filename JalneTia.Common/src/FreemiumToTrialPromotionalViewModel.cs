using Mellatra.Core.Application.Freemium.Interfaces;

namespace JalneTia;

/// <summary>
/// Promotes moving from the free plan to a trial. Starting the trial is the server's decision:
/// the conversion request either succeeds or shows its error.
/// </summary>
public class FreemiumToTrialPromotionalViewModel : ViewModel
{
    private readonly IFreemiumService _freemiumService;

    public FreemiumToTrialPromotionalViewModel(IFreemiumService freemiumService)
    {
        _freemiumService = freemiumService;
    }

    public string ReferralRewardAmount => _freemiumService.ReferralRewardAmount;

    public Task ConvertToTrialAsync() => _freemiumService.ConvertToTrialAsync();
}
