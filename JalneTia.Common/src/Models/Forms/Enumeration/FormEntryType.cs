namespace JalneTia.Models.Forms.Enumeration;

/// <summary>
/// Represents a form entry type
/// </summary>
public enum FormEntryType
{
	/// <summary>
	/// Shows a single line text input field
	/// </summary>
	FreeText = 0,

	/// <summary>
	/// Shows a multi-line text input field
	/// </summary>
	MultiLineFreeText = 1,

	/// <summary>
	/// Shows a read-only label
	/// </summary>
	TextDescription = 2,

	/// <summary>
	/// Shows the date picker control
	/// </summary>
	DatePicker = 3,

	/// <summary>
	/// This subtype is deprecated
	/// </summary>
	Toggle = 4,

	/// <summary>
	/// Shows a dropdown selection list eg. Combo box etc
	/// </summary>
	SingleSelect = 5,

	/// <summary>
	/// Shows a signature capture control
	/// </summary>
	Signature = 6,

	/// <summary>
	/// Shows a address control
	/// </summary>
	Address = 7,

	/// <summary>
	/// Shows a time picker control
	/// </summary>
	TimePicker = 8
}
