/*
 * Marks an estimate line group as Mandatory (1) or Optional (2); the default value 0 matches
 * neither.
 */
namespace JalneTia
{
	public enum EstimateLineGroupType
	{
		Mandatory = 1,
		Optional = 2,
	}
}
