/*
 * Names five states an entity can be in, implicitly numbered from Detached = 0 to Modified = 4.
 */
namespace JalneTia
{
	public enum EntityState
	{
		Detached,
		Unchanged,
		Added,
		Deleted,
		Modified,
	}
}
