/*
 * Navigation bar grid without a title, whose one bindable property, BottomBorderVisible, is copied
 * by its change callback onto the visibility of the BottomBorder declared in XAML.
 */
namespace JalneTia;

public partial class GridNavigationBarNoTitle : Grid
{
	/// <summary>
	/// The default of false fires no callback, so BottomBorder keeps its XAML visibility until the
	/// flag changes.
	/// </summary>
	public static BindableProperty BottomBorderVisibleProperty = BindableProperty.Create(nameof(BottomBorderVisible), typeof(bool), typeof(GridNavigationBarNoTitle), propertyChanged: OnBottomBorderChangedPropertyChanged);

	public bool BottomBorderVisible
	{
		get => (bool)GetValue(BottomBorderVisibleProperty);
		set => SetValue(BottomBorderVisibleProperty, value);
	}

    public GridNavigationBarNoTitle()
	{
		InitializeComponent();
	}

    static void OnBottomBorderChangedPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        GridNavigationBarNoTitle navBar = (GridNavigationBarNoTitle)bindable;
        navBar.BottomBorder.IsVisible = (bool)newValue;
    }
}
