/*
 * Row view that copies its detail text into a label and shows or hides a bottom border element
 * from a bindable boolean.
 */
namespace JalneTia;

public partial class ListLabelView
{
    /// <summary>
    /// Any change, by code or binding, runs the static callback that sets the border's visibility.
    /// </summary>
    public static BindableProperty BottomBorderVisibleProperty = BindableProperty.Create(nameof(BottomBorderVisible),
        typeof(bool),
        typeof(ListLabelView),
        propertyChanged: OnBottomBorderChangedPropertyChanged);

    public bool BottomBorderVisible
    {
        get => (bool)GetValue(BottomBorderVisibleProperty);
        set => SetValue(BottomBorderVisibleProperty, value);
    }

    public ListLabelView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Null clears the label; other values show their ToString text.
    /// </summary>
    protected override void OnDetailTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        ((ListLabelView)bindable).LabelText.Text = newvalue == null ? string.Empty : newvalue.ToString();
    }

    private static void OnBottomBorderChangedPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        ((ListLabelView)bindable).BottomBorder.IsVisible = (bool)newValue;
    }
}
