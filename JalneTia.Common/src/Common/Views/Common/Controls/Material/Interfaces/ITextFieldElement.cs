/*
 * Declares an EntryTextChanged event that carries TextChangedEventArgs for implementing text
 * fields.
 */
namespace JalneTia.Common.Views.Common.Controls.Material.Interfaces;

public interface ITextFieldElement
{
	event EventHandler<TextChangedEventArgs> EntryTextChanged;
}
