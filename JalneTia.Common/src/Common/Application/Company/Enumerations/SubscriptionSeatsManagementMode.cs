namespace JalneTia.Common.Application.Company.Enumerations;

using System.ComponentModel;

/// <summary>
/// Represents the mode of subscription seats management.
/// </summary>
public enum SubscriptionSeatsManagementMode
{
	/// <summary>
	/// App should automatically update subscription seats count.
	/// </summary>
	[Description("Automatic")]
	Automatic = 2,

	/// <summary>
	/// App shouldn't automatically update subscription seats count (deactivation on unpaid days).
	/// </summary>
	[Description("Manual")]
	Manual = 1
}
