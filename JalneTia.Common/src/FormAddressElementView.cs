/*
 * Adapts a multiline text entry to IFormEntryElementView. Its explicit interface members pass the
 * binding context and layout options straight through to the view's own properties.
 */
namespace JalneTia;

/// <summary>
/// Represents an address element.
/// </summary>
public class FormAddressElementView : ListMultilineEntryText, IFormEntryElementView
{
    public string? FieldId { get; set; }

    public FormStateManager? FormStateManager { get; set; }

    /// <summary>
    /// Has no backing field of its own: it reads and writes IsDisabled inverted, so false disables
    /// the entry.
    /// </summary>
    public bool CanUpdate { get => !IsDisabled; set => IsDisabled = !value; }

    object IFormEntryElementView.BindingContext { get => BindingContext; set => BindingContext = value; }

    LayoutOptions IFormEntryElementView.HorizontalOptions { get => HorizontalOptions; set => HorizontalOptions = value; }
    LayoutOptions IFormEntryElementView.VerticalOptions { get => VerticalOptions; set => VerticalOptions = value; }

    public FormAddressElementView()
    {
    }
}
