namespace JalneTia.Models.Forms.Enumeration;

/// <summary>
/// Represents form entry subtype
/// </summary>
public enum FormEntrySubtype
{
	/// <summary>
	/// Default
	/// </summary>
	Default = 0,

	/// <summary>
	/// Shows a Checkbox switch, toggle button
	/// </summary>
	Checkbox = 1,

	/// <summary>
	/// Shows a material on/off switch, a toggle.
	/// </summary>
	Switch = 2,

	/// <summary>
	/// Shows single select combox, keep selected and reset buttons
	/// </summary>
	ComboBox = 3,

	/// <summary>
	/// Show radio button group
	/// </summary>
	RadioGroup = 4
}
