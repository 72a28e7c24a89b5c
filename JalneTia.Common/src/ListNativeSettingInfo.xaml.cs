/*
 * A tappable settings row built on a Frame that shows a front and a back text. Each bindable
 * property has a change callback, and that callback is the only path by which a new value reaches
 * a child element from the XAML or the frame's own border and background. The getters and setters
 * only read and write the bindable store. The click handler hands control to the device service,
 * which opens the platform's own settings screen.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Platform;

namespace JalneTia;

public partial class ListNativeSettingInfo : Microsoft.Maui.Controls.Frame
{
    /// <summary>
    /// Defaults to null. The callback copies each new value into FrontTextLabel, so the label text
    /// and the property stay in step only while values are set through this property.
    /// </summary>
    public static readonly BindableProperty FrontTextProperty =
        BindableProperty.Create(
            nameof(FrontText),
            typeof(string),
            typeof(ListNativeSettingInfo),
            null,
            propertyChanged: FrontTextPropertyChanged);

    public static readonly BindableProperty BackTextProperty =
        BindableProperty.Create(
            nameof(BackText),
            typeof(string),
            typeof(ListNativeSettingInfo),
            null,
            propertyChanged: BackTextPropertyChanged);

    /// <summary>
    /// MAUI runs a change callback only when the new value differs from the current one. Assigning
    /// Transparent to a fresh instance therefore changes nothing on screen.
    /// </summary>
    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(
            nameof(TextColor),
            typeof(Color),
            typeof(ListNativeSettingInfo),
            Colors.Transparent,
            propertyChanged: TextColorChanged);

    public static readonly BindableProperty FrameBorderColorProperty =
        BindableProperty.Create(
            nameof(FrameBorderColor),
            typeof(Color),
            typeof(ListNativeSettingInfo),
            Colors.Transparent,
            propertyChanged: FrameBorderColorChanged);

    /// <summary>
    /// For the same reason, setting Transparent on a new row does not fire
    /// FrameBackgroundColorChanged. The Paper colour set in the constructor stays until some other
    /// colour is assigned.
    /// </summary>
    public static readonly BindableProperty FrameBackgroundColorProperty =
        BindableProperty.Create(
            nameof(FrameBackgroundColor),
            typeof(Color),
            typeof(ListNativeSettingInfo),
            Colors.Transparent,
            propertyChanged: FrameBackgroundColorChanged);

	public ListNativeSettingInfo()
	{
		InitializeComponent();
		// This is the starting background. It is replaced once FrameBackgroundColor is set to a
		// non-default colour.
		BackgroundColor = StyleHelper.Paper;
	}

	// Properties
	public string FrontText
	{
		get => (string)GetValue(FrontTextProperty);
		set => SetValue(FrontTextProperty, value);
	}

	public string BackText
	{
		get => (string)GetValue(BackTextProperty);
		set => SetValue(BackTextProperty, value);
	}

	public Color TextColor
	{
		get => (Color)GetValue(TextColorProperty);
		set => SetValue(TextColorProperty, value);
	}

	public Color FrameBorderColor
	{
		get => (Color)GetValue(FrameBorderColorProperty);
		set => SetValue(FrameBorderColorProperty, value);
	}

	public Color FrameBackgroundColor
	{
		get => (Color)GetValue(FrameBackgroundColorProperty);
		set => SetValue(FrameBackgroundColorProperty, value);
	}

	private static void FrontTextPropertyChanged(BindableObject bindable, object value, object newValue)
	{
		var listScreenTitle = bindable as ListNativeSettingInfo;
		listScreenTitle.FrontTextLabel.Text = (string)newValue;
	}

	private static void BackTextPropertyChanged(BindableObject bindable, object value, object newValue)
	{
		var listScreenTitle = bindable as ListNativeSettingInfo;
		listScreenTitle.BackTextLabel.Text = (string)newValue;
	}

	private static void TextColorChanged(BindableObject bindable, object value, object newValue)
	{
		var listScreenTitle = bindable as ListNativeSettingInfo;
		// Applies the colour to the InfoText element only. The front and back labels keep their
		// own colours.
		listScreenTitle.InfoText.TextColor = (Color)newValue;
	}

	private static void FrameBorderColorChanged(BindableObject bindable, object value, object newValue)
	{
		var listScreenTitle = bindable as ListNativeSettingInfo;
		listScreenTitle.BorderColor = (Color)newValue;
	}

	private static void FrameBackgroundColorChanged(BindableObject bindable, object value, object newValue)
	{
		var listScreenTitle = bindable as ListNativeSettingInfo;
		listScreenTitle.BackgroundColor = (Color)newValue;
	}

    /// <summary>
    /// Ignores the sender and the arguments, and asks the device service to open the native
    /// settings screen.
    /// </summary>
    public void SettingClicked(object sender, EventArgs e)
    {
		ServiceManager.Current.DeviceService.GoToNativeSetting();
    }
}
