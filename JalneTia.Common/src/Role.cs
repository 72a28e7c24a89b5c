/*
 * Staff roles with Description display text and explicit values 0 to 8; None is 0, so an unset
 * role reads as None.
 */
namespace JalneTia;

using System.ComponentModel;

public enum Role
{
	[Description("None")]
	None = 0,

	[Description("No Access")]
	NoAccess = 1,

	[Description("Basic")]
	Basic = 2,

	[Description("Standard")]
	Standard = 3,

	[Description("Advanced")]
	Advanced = 4,

	[Description("Office")]
	Office = 5,

	[Description("Admin")]
	Admin = 6,

	[Description("Custom")]
	Custom = 7,

	[Description("Partner")]
	Partner = 8
}
