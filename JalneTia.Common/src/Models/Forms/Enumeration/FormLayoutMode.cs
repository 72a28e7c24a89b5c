namespace JalneTia.Models.Forms.Enumeration;

/// <summary>
/// The form layout type
/// </summary>
public enum FormLayoutMode
{
	/// <summary>
	/// To preserve the default/current layout which includes: Section title, Group title, Info, Textview
	/// </summary>
	Default = 0,

	/// <summary>
	/// The section title, group title, info and the entry elements should display in-line horizontally with minimal space in between as supported by the screen device
	/// </summary>
	InlineSections = 1
}
