namespace JalneTia.Common.Models;

/// <summary>
/// Represents an object which can be used as current option. E. g <see cref="CompanyInfoType"/> as <see cref="PickerField" /> SelectedOption.
/// </summary>
public interface ISelectableOption
{
	/// <summary>
	/// Gets the key of selectable option.
	/// </summary>
	object Key { get; }
}
