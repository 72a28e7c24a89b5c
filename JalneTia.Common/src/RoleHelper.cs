/*
 * Picks the next role id as one above the largest existing id.
 */
using System.Linq;

namespace JalneTia
{
	public class RoleHelper
	{
		public static int GetRoleIdForNewRole()
		{
			return MellatraDomainContext.Default.Roles.Max(role => role.Id) + 1;
		}
	}
}
