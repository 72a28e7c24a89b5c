/*
 * Navigation bar grid whose bindable properties forward their values to child elements declared in
 * its companion XAML: the title sets TitleLabel's text and color, and the border flag sets
 * BottomBorder's visibility. Each change callback casts the bindable back to this grid and copies
 * the new value across. InitializeComponent in the constructor creates those named children, so
 * the callbacks rely on it having run.
 */
namespace JalneTia;

public partial class GridNavigationBar : Grid
{
	public static BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GridNavigationBar), propertyChanged: TitleTextChanged);
	/// <summary>
	/// The callback runs only when the value changes, so the default StyleHelper.TextColor is never
	/// pushed to the label, which keeps its XAML color until a different color is assigned.
	/// </summary>
	public static readonly BindableProperty TitleTextColorProperty = BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(GridNavigationBar), defaultValue: StyleHelper.TextColor, propertyChanged: TitleTextColorChanged);
	/// <summary>
	/// The default is false, which fires no callback, so BottomBorder shows its XAML visibility
	/// until this flag changes.
	/// </summary>
	public static BindableProperty BottomBorderVisibleProperty = BindableProperty.Create(nameof(BottomBorderVisible), typeof(bool), typeof(GridNavigationBar), propertyChanged: OnBottomBorderChangedPropertyChanged);

	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	public Color TitleTextColor
	{
		get => (Color)GetValue(TitleTextColorProperty);
		set => SetValue(TitleTextColorProperty, value);
	}

	public bool BottomBorderVisible
	{
		get => (bool)GetValue(BottomBorderVisibleProperty);
		set => SetValue(BottomBorderVisibleProperty, value);
	}

	public GridNavigationBar()
	{
		InitializeComponent();
    }

    static void TitleTextChanged(BindableObject bindable, object value, object newValue)
    {
        GridNavigationBar navBar = (GridNavigationBar)bindable;
        // A null title is copied as null text.
        navBar.TitleLabel.Text = (string)newValue;
    }

    static void TitleTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        GridNavigationBar navBar = (GridNavigationBar)bindable;
        navBar.TitleLabel.TextColor = (Color)newValue;
    }
    static void OnBottomBorderChangedPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        GridNavigationBar navBar = (GridNavigationBar)bindable;
        navBar.BottomBorder.IsVisible = (bool)newValue;
    }
}
