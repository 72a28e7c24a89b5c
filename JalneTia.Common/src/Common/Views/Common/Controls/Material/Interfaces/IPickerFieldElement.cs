namespace JalneTia.Common.Views.Common.Controls.Material.Interfaces;

/// <summary>
/// The event uses plain EventArgs, so handlers must read the new item from the sender.
/// </summary>
public interface IPickerFieldElement
{
	/// <summary>
	/// Gets fired if the selected picker item has changed.
	/// </summary>
	event EventHandler<EventArgs> SelectedItemChanged;
}
