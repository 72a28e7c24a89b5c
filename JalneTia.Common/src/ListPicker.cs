/*
 * Wraps a borderless picker in a list row and relays its selection through a two-way SelectedItem.
 * Setting SelectedItem from a binding pushes it into the picker, and a change in the picker writes
 * back to SelectedItem; since a bindable property raises no change for an equal value, the round
 * trip settles after one pass. ItemSource and FieldToDisplay are forwarded to the picker as its
 * items and display binding.
 */
using System.Collections;

namespace JalneTia;

/// <summary>
/// List row that picks one item of ItemSource: the title on the left, the chosen item's
/// FieldToDisplay on the right. A tap opens the picker; disabled rows show the value read-only.
/// SelectedItem holds the chosen item itself (PickListItemConverter maps it to and from the
/// bound value).
/// </summary>
public class ListPicker : BaseListItem
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ListPicker), propertyChanged: (b, o, n) => ((ListPicker)b).TitleLabel.Text = (string)n);
    /// <summary>
    /// Each change builds a new display binding from the property path.
    /// </summary>
    public static readonly BindableProperty FieldToDisplayProperty = BindableProperty.Create(nameof(FieldToDisplay), typeof(string), typeof(ListPicker), propertyChanged: (b, o, n) => ((ListPicker)b).UpdateDisplayBinding());
    /// <summary>
    /// The list is handed to the picker as it is, so the picker's items come from this same object.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(IList), typeof(ListPicker), propertyChanged: (b, o, n) => ((ListPicker)b).Picker.ItemsSource = (IList)n);
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListPicker), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ListPicker)b).Picker.SelectedItem = n);

    private readonly Label TitleLabel = new Label { VerticalOptions = LayoutOptions.Center, TextColor = StyleHelper.TextColor };
    private readonly BorderlessPicker Picker = new BorderlessPicker { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.End };
    private readonly BoxView BottomDividerLine = new BoxView { HeightRequest = 1, BackgroundColor = StyleHelper.Aluminium };

    public ListPicker()
    {
        Spacing = 0;
        var grid = new Grid
        {
            Padding = new Thickness(12, 0),
            MinimumHeightRequest = 44,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }
        };
        grid.Add(TitleLabel, 0);
        grid.Add(Picker, 1);
        Children.Add(grid);
        Children.Add(BottomDividerLine);
        // Fires for both user picks and code changes to the picker, so SelectedItem follows
        // whatever the picker holds.
        Picker.SelectedIndexChanged += (s, e) => SelectedItem = Picker.SelectedItem;
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string FieldToDisplay
    {
        get => (string)GetValue(FieldToDisplayProperty);
        set => SetValue(FieldToDisplayProperty, value);
    }

    public IList ItemSource
    {
        get => (IList)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    private void UpdateDisplayBinding()
    {
        // With no field name the binding is cleared, and the picker shows each item's ToString
        // text.
        Picker.ItemDisplayBinding = string.IsNullOrEmpty(FieldToDisplay) ? null : new Microsoft.Maui.Controls.Binding(FieldToDisplay);
    }

    protected override void OnCellTapped(object sender, EventArgs e)
    {
        if (!IsDisabled)
        {
            Picker.Focus();
        }
    }

    protected override void OnDisabledStateChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A disabled picker cannot be opened but still shows the chosen item.
        Picker.IsEnabled = !(bool)newValue;
        TitleLabel.TextColor = (bool)newValue ? DisabledTextColor : TitleTextColor;
    }

    protected override void OnShouldHideBottomDividerLineStateChanged(BindableObject bindable, object oldValue, object newValue)
    {
        BottomDividerLine.IsVisible = !(bool)newValue;
    }
}
