/*
 * Shows one job location in a list cell with a checkbox image. Setting JobLocation copies its
 * formatted address and location name into the XAML labels, and setting IsSelected swaps the
 * checkbox picture. Both are one-way bindable properties whose change callbacks write straight
 * into the named controls.
 */
namespace JalneTia;

public partial class SelectableJobAddressViewCell : ViewCell
{
    public SelectableJobAddressViewCell()
    {
        InitializeComponent();
    }

    /// <summary>JobLocation BindableProperty</summary>
    public static readonly BindableProperty JobLocationProperty = BindableProperty.Create
        ("JobLocation",
        typeof(JobLocation),
        typeof(SelectableJobAddressViewCell),
        null,
        Microsoft.Maui.Controls.BindingMode.OneWay,
        null,
        OnTextPropertyChanged,
        null,
        null,
        null);

    public JobLocation JobLocation
    {
        get => (JobLocation)GetValue(JobLocationProperty);
        set => SetValue(JobLocationProperty, value);
    }
    static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectableJobAddressViewCell control = (SelectableJobAddressViewCell)bindable;
        JobLocation jobLocation = (JobLocation)newValue;
        // A null location clears both labels rather than throwing, because every read here is
        // null-conditional.
        control.ItemDisplayName.Text = jobLocation?.FormattedAddress;
        control.ItemDetailText.Text = jobLocation?.LocationName;
        // For example, a location name made only of spaces hides the detail line and leaves the
        // address showing alone.
        control.ItemDetailText.IsVisible = !string.IsNullOrWhiteSpace(jobLocation?.LocationName);
    }

    /// <summary>IsSelected BindableProperty</summary>
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create
        ("IsSelected",
        typeof(bool),
        typeof(SelectableJobAddressViewCell),
        null,
        Microsoft.Maui.Controls.BindingMode.OneWay,
        null,
        OnIsSelectedPropertyChanged,
        null,
        null,
        null);

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    static void OnIsSelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        SelectableJobAddressViewCell control = (SelectableJobAddressViewCell)bindable;
        // True picks the active checkbox image and false picks the empty one; the cast below
        // throws unless the helper's value is a file image source.
        var imageSource = (bool)newValue ? ImageSourceHelper.ActiveCheckbox : ImageSourceHelper.EmptyCheckbox;
        control.ItemCheckBox.Source = (FileImageSource)imageSource;
    }

}
