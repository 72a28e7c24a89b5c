namespace JalneTia.Common.Application.Referrals.Interfaces;

/// <summary>
/// ReferralReward is display text, for example "FREE 30 days", and not a number, so nothing should
/// be parsed from it. ReferralLink is the code given as a full URL.
/// </summary>
public interface IReferralDataProvider
{
	/// <summary>
	/// Gets the unique alpha-numeric code of the referrer.
	/// </summary>
	/// <remarks>This code will be used by the new user during the install/sign-up process to identify the referrer.</remarks>
	string ReferralCode { get; }

	/// <summary>
	/// Gets the referral code as a fully qualified URL that can be used by a referee to access a store to download and install the required software.
	/// </summary>
	string ReferralLink { get; }

	/// <summary>
	/// Gets the referral reward in the format of 'FREE 30 days' or '50% for 3 months'
	/// </summary>
	string ReferralReward { get; }
}
