
/*
 * Freemium status, referral reward text, promotional banner flag, and conversion to a trial.
 */
namespace Mellatra.Core.Application.Freemium.Interfaces;

public interface IFreemiumService
{
    bool IsFreemium { get; }
    string ReferralRewardAmount { get; }
    
    bool ShowPromotionalBanner { get; set; }

    Task ConvertToTrialAsync();
}
