/*
 * Adapts a single-line text entry to IFormEntryElementView, holding the field id and state
 * manager. Explicit interface members forward binding and layout settings to the entry itself.
 */
namespace JalneTia;

/// <summary>
/// Represents an entry element.
/// </summary>
public class FormFreeTextElementView : ListEntryText, IFormEntryElementView
{
    public string? FieldId { get; set; }

    public FormStateManager? FormStateManager { get; set; }

    public bool CanUpdate { get => !IsDisabled; set => IsDisabled = !value; }

    object IFormEntryElementView.BindingContext { get => BindingContext; set => BindingContext = value; }

    LayoutOptions IFormEntryElementView.HorizontalOptions { get => HorizontalOptions; set => HorizontalOptions = value; }
    LayoutOptions IFormEntryElementView.VerticalOptions { get => VerticalOptions; set => VerticalOptions = value; }

    public FormFreeTextElementView()
    {
        // Applies the same 6:4 star split as the combo box element. Of 10 units of width, the two
        // grid lengths get 6 and 4.
        UpdateLayoutGridDefinition(new GridLength(6.0, GridUnitType.Star), new GridLength(4.0, GridUnitType.Star));
    }
}
