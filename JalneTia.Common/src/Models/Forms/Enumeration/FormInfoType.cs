namespace JalneTia.Models.Forms.Enumeration;

/// <summary>
/// Represents form info type
/// </summary>
public enum FormInfoType
{
	/// <summary>
	/// A toolbar with only "i" icon.
	/// </summary>
	Tooltip = 0,

	/// <summary>
	/// Specific descriptive text displays
	/// </summary>
	InfoText = 1
}
