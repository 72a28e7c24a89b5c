
/*
 * Adapts a date picker to IFormEntryElementView, carrying the field id and state manager. Explicit
 * interface members forward the binding context and layout options to the picker's own properties.
 */
namespace JalneTia;

/// <summary>
/// Represents a date picker element.
/// </summary>
public class FormDatePickerElementView : ListDatePickerView, IFormEntryElementView
{
    public string? FieldId { get; set; }

    public FormStateManager? FormStateManager { get; set; }

    /// <summary>
    /// Reads and writes IsDisabled inverted; setting it false disables the picker.
    /// </summary>
    public bool CanUpdate { get => !IsDisabled; set => IsDisabled = !value; }

    object IFormEntryElementView.BindingContext { get => BindingContext; set => BindingContext = value; }

    LayoutOptions IFormEntryElementView.HorizontalOptions { get => HorizontalOptions; set => HorizontalOptions = value; }
    LayoutOptions IFormEntryElementView.VerticalOptions { get => VerticalOptions; set => VerticalOptions = value; }

    public FormDatePickerElementView()
    {
    }
}
