/*
 * Adapts a tickable cell to IFormEntryElementView, holding the field id and state manager.
 * Explicit interface members forward the binding context and layout options to the cell itself.
 */
namespace JalneTia;

/// <summary>
/// Represents a checkbox element.
/// </summary>
public class FormCheckboxElementView : TickableCell, IFormEntryElementView
{
    public string? FieldId { get; set; }

    public FormStateManager? FormStateManager { get; set; }

    /// <summary>
    /// Reads and writes IsDisabled inverted; setting it true enables the cell.
    /// </summary>
    public bool CanUpdate { get => !IsDisabled; set => IsDisabled = !value; }

    object IFormEntryElementView.BindingContext { get => BindingContext; set => BindingContext = value; }

    LayoutOptions IFormEntryElementView.HorizontalOptions { get => HorizontalOptions; set => HorizontalOptions = value; }
    LayoutOptions IFormEntryElementView.VerticalOptions { get => VerticalOptions; set => VerticalOptions = value; }

    public FormCheckboxElementView()
    {
    }
}
