/*
 * Two pricing level tabs: Active is 0 and Archived is 1.
 */
namespace JalneTia;

public enum PricingLevelListTab
{
	Active,
	Archived
}
