namespace JalneTia.Models.Forms.Enumeration;

/// <summary>
/// Represents a form group type
/// </summary>
public enum FormGroupType
{
	/// <summary>
	/// Default form group
	/// </summary>
	Default = 0,

	/// <summary>
	/// Record list view type (not supported yet)
	/// </summary>
	RecordList = 1
}
