/*
 * Adapts a selection list to IFormEntryElementView, adding the field id, the state manager and an
 * editable flag. The interface's binding and layout members map straight onto the view's own
 * properties.
 */
namespace JalneTia;

/// <summary>
/// Represents a combo box element.
/// </summary>
public class FormComboBoxElementView : ListSelectListView, IFormEntryElementView
{
    public bool CanUpdate { get => !IsDisabled; set => IsDisabled = !value; }

    public string? FieldId { get; set; }

    public FormStateManager? FormStateManager { get; set; }

    public FormComboBoxElementView()
    {
        // Gives the two grid lengths a 6:4 star ratio, so of 100 units of width they receive 60
        // and 40.
        UpdateLayoutGridDefinition(new GridLength(6.0, GridUnitType.Star), new GridLength(4.0, GridUnitType.Star));
    }

    object IFormEntryElementView.BindingContext { get => BindingContext; set => BindingContext = value; }

    LayoutOptions IFormEntryElementView.HorizontalOptions { get => HorizontalOptions; set => HorizontalOptions = value; }
    LayoutOptions IFormEntryElementView.VerticalOptions { get => VerticalOptions; set => VerticalOptions = value; }
}
