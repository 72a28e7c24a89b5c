/*
 * Adapts a multiline text entry to IFormEntryElementView, storing the field id and state manager.
 * Explicit interface members pass the binding context and layout options through to the entry.
 */
namespace JalneTia;

/// <summary>
/// Represents a multiline text element.
/// </summary>
public class FormMultilineFreeTextElementView : ListMultilineEntryText, IFormEntryElementView
{
    public string? FieldId { get; set; }

    public FormStateManager? FormStateManager { get; set; }

    /// <summary>
    /// Reads and writes IsDisabled inverted, so false disables editing.
    /// </summary>
    public bool CanUpdate { get => !IsDisabled; set => IsDisabled = !value; }

    object IFormEntryElementView.BindingContext { get => BindingContext; set => BindingContext = value; }

    LayoutOptions IFormEntryElementView.HorizontalOptions { get => HorizontalOptions; set => HorizontalOptions = value; }
    LayoutOptions IFormEntryElementView.VerticalOptions { get => VerticalOptions; set => VerticalOptions = value; }

    public FormMultilineFreeTextElementView()
    {
    }
}
