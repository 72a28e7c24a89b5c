namespace JalneTia.Models.Forms.Enumeration;

/// <summary>
/// Represents form entry size
/// </summary>
public enum FormEntrySize
{
	/// <summary>
	/// None selected or normal
	/// </summary>
	Default = 0,

	/// <summary>
	/// Medium size
	/// </summary>
	Medium = 1,

	/// <summary>
	///  Large size
	/// </summary>
	Large = 2
}
