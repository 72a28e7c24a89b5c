/*
 * A framed hint control that shows an icon, a sentence split into start, link and end pieces, a
 * coloured bottom border and a padding strip beneath. Each bindable property has a static change
 * callback that copies the new value onto one named child element built by InitializeComponent.
 * MAUI does not call those callbacks for default values, so the constructor calls SetupDefaults
 * once to copy the current values across. A click on the link runs LinkClickCommand through
 * LinkClicked.
 */
using System.Windows.Input;

namespace JalneTia;

public partial class ListInfoHintWithLink : Microsoft.Maui.Controls.Frame
{
    /// <summary>
    /// No change callback is registered because no child mirrors this value. The command is read
    /// only when the link is clicked, so a replaced command takes effect on the next click.
    /// </summary>
    public static readonly BindableProperty LinkClickCommandProperty =
        BindableProperty.Create(
            nameof(LinkClickCommand),
            typeof(ICommand),
            typeof(ListInfoHintWithLink),
            null,
            propertyChanged: null
        );

    /// <summary>
    /// Colours PaddingView, the strip whose height is BottomPadding. It defaults to
    /// StyleHelper.Paper.
    /// </summary>
    public Microsoft.Maui.Graphics.Color BackgroundBehindColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(BackgroundBehindColorProperty);
        set => SetValue(BackgroundBehindColorProperty, value);
    }

    public Microsoft.Maui.Graphics.Color FrameBorderColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(FrameBorderColorProperty);
        set => SetValue(FrameBorderColorProperty, value);
    }

    public Microsoft.Maui.Graphics.Color FrameBackgroundColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(FrameBackgroundColorProperty);
        set => SetValue(FrameBackgroundColorProperty, value);
    }

    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public Microsoft.Maui.Graphics.Color ImageTint
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(ImageTintProperty);
        set => SetValue(ImageTintProperty, value);
    }

    /// <summary>
    /// The getter and BottomPaddingChanged unbox with (float), so the stored value must be a boxed
    /// float. A boxed int or double would throw InvalidCastException there.
    /// </summary>
    public float BottomPadding
    {
        get => (float)GetValue(BottomPaddingProperty);
        set => SetValue(BottomPaddingProperty, value);
    }

    /// <summary>
    /// Stored without a callback. LinkClicked reads it at click time.
    /// </summary>
    public ICommand LinkClickCommand
    {
        get => (ICommand)GetValue(LinkClickCommandProperty);
        set => SetValue(LinkClickCommandProperty, value);
    }

    public string StartText
    {
        get => (string)GetValue(StartTextProperty);
        set => SetValue(StartTextProperty, value);
    }

    public string LinkText
    {
        get => (string)GetValue(LinkTextProperty);
        set => SetValue(LinkTextProperty, value);
    }

    public string EndText
    {
        get => (string)GetValue(EndTextProperty);
        set => SetValue(EndTextProperty, value);
    }

    public Microsoft.Maui.Graphics.Color TextColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    /// <summary>
    /// InitializeComponent must run first, because SetupDefaults writes to the named children it
    /// creates. Without SetupDefaults those children would keep their markup values until each
    /// property was set to a non-default value.
    /// </summary>
    public ListInfoHintWithLink()
    {
        InitializeComponent();
        SetupDefaults();
    }

    /// <summary>
    /// Copies every non-text property value onto its child. The three text properties are not
    /// copied; their labels get text only through their change callbacks. The control is also
    /// forced to fill horizontally and sit at the top vertically.
    /// </summary>
    private void SetupDefaults()
    {
        InfoText.TextColor = TextColor;
        BottomBorder.Color = FrameBorderColor;
        BackgroundColor = FrameBackgroundColor;
        Icon.Source = ImageSource;
        Icon.TintColor = ImageTint;
        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Start;
        PaddingView.Color = BackgroundBehindColor;
        PaddingView.HeightRequest = BottomPadding;
    }

    /// <summary>
    /// Each text callback writes straight to one label: FrontTextLabel, LinkTextLabel or
    /// BackTextLabel. The old value argument is ignored, and a null string reaches the label
    /// unchanged.
    /// </summary>
    private static void StartTextChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) => ((ListInfoHintWithLink)bindable).FrontTextLabel.Text = (string)newValue;

    private static void LinkTextChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) => ((ListInfoHintWithLink)bindable).LinkTextLabel.Text = (string)newValue;

    private static void EndTextChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) => ((ListInfoHintWithLink)bindable).BackTextLabel.Text = (string)newValue;

    /// <summary>
    /// The direct cast means a value that is not a Color throws here rather than being ignored.
    /// </summary>
    private static void TextColorChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) =>
        ((ListInfoHintWithLink)bindable).InfoText.TextColor = (Microsoft.Maui.Graphics.Color)
            newValue;

    private static void FrameBorderColorChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) =>
        ((ListInfoHintWithLink)bindable).BottomBorder.Color = (Microsoft.Maui.Graphics.Color)
            newValue;

    private static void BackgroundBehindColorChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) =>
        ((ListInfoHintWithLink)bindable).PaddingView.Color = (Microsoft.Maui.Graphics.Color)
            newValue;

    /// <summary>
    /// HeightRequest is a double, so the float widens implicitly; for example, 8f becomes a request
    /// of 8.0.
    /// </summary>
    private static void BottomPaddingChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) => ((ListInfoHintWithLink)bindable).PaddingView.HeightRequest = (float)newValue;

    /// <summary>
    /// Sets the Frame's own BackgroundColor rather than a child's.
    /// </summary>
    private static void FrameBackgroundColorChanged(
        BindableObject bindable,
        object value,
        object newValue
    ) =>
        ((ListInfoHintWithLink)bindable).BackgroundColor = (Microsoft.Maui.Graphics.Color)newValue;

    /// <summary>
    /// Unlike the colour callbacks, this one uses `as`, so a value that is not an ImageSource
    /// clears the icon instead of throwing.
    /// </summary>
    private static void ImageSourceChanged(
        BindableObject bindable,
        object value,
        object newValue
    )
    {
        var iconView = (ListInfoHintWithLink)bindable;

        var imageSource = newValue as ImageSource;

        iconView.Icon.Source = imageSource;
    }

    private static void ImageTintChanged(
        BindableObject bindable,
        object value,
        object newValue
    )
    {
        var iconView = (ListInfoHintWithLink)bindable;

        var color = (Microsoft.Maui.Graphics.Color)newValue;

        iconView.Icon.TintColor = color;
    }

    /// <summary>
    /// Static fields initialise in textual order, and these refer to the callback methods above.
    /// Method groups need no earlier initialisation, so the order is harmless.
    /// </summary>
    public static readonly BindableProperty StartTextProperty = BindableProperty.Create(
        nameof(StartText),
        typeof(string),
        typeof(ListInfoHintWithLink),
        propertyChanged: StartTextChanged
    );

    public static readonly BindableProperty LinkTextProperty = BindableProperty.Create(
        nameof(LinkText),
        typeof(string),
        typeof(ListInfoHintWithLink),
        propertyChanged: LinkTextChanged
    );

    public static readonly BindableProperty EndTextProperty = BindableProperty.Create(
        nameof(EndText),
        typeof(string),
        typeof(ListInfoHintWithLink),
        propertyChanged: EndTextChanged
    );
    /// <summary>
    /// TextColor, FrameBorderColor and ImageTint all default to StyleHelper.InfoBlue, so the text,
    /// border and icon share one colour unless one is overridden.
    /// </summary>
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
        nameof(TextColor),
        typeof(Microsoft.Maui.Graphics.Color),
        typeof(ListInfoHintWithLink),
        defaultValue: StyleHelper.InfoBlue,
        propertyChanged: TextColorChanged
    );
    public static readonly BindableProperty BackgroundBehindColorProperty = BindableProperty.Create(
        nameof(BackgroundBehindColor),
        typeof(Microsoft.Maui.Graphics.Color),
        typeof(ListInfoHintWithLink),
        defaultValue: StyleHelper.Paper,
        propertyChanged: BackgroundBehindColorChanged
    );
    public static readonly BindableProperty FrameBorderColorProperty = BindableProperty.Create(
        nameof(FrameBorderColor),
        typeof(Microsoft.Maui.Graphics.Color),
        typeof(ListInfoHintWithLink),
        defaultValue: StyleHelper.InfoBlue,
        propertyChanged: FrameBorderColorChanged
    );
    /// <summary>
    /// Defaults to a tint of the same blue, drawn behind the text and icon.
    /// </summary>
    public static readonly BindableProperty FrameBackgroundColorProperty = BindableProperty.Create(
        nameof(FrameBackgroundColor),
        typeof(Microsoft.Maui.Graphics.Color),
        typeof(ListInfoHintWithLink),
        defaultValue: StyleHelper.InfoBlueTint,
        propertyChanged: FrameBackgroundColorChanged
    );
    public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
        nameof(ImageSource),
        typeof(ImageSource),
        typeof(ListInfoHintWithLink),
        defaultValue: ImageSourceHelper.InfoIcon,
        propertyChanged: ImageSourceChanged
    );
    public static readonly BindableProperty ImageTintProperty = BindableProperty.Create(
        nameof(ImageTint),
        typeof(Microsoft.Maui.Graphics.Color),
        typeof(ListInfoHintWithLink),
        defaultValue: StyleHelper.InfoBlue,
        propertyChanged: ImageTintChanged
    );
    /// <summary>
    /// The f suffix keeps the boxed default a float, matching the declared type and the (float)
    /// unboxing in the getter and callback.
    /// </summary>
    public static readonly BindableProperty BottomPaddingProperty = BindableProperty.Create(
        nameof(BottomPadding),
        typeof(float),
        typeof(ListInfoHintWithLink),
        defaultValue: 8f,
        propertyChanged: BottomPaddingChanged
    );

    /// <summary>
    /// Public event-handler signature so markup can wire the link's click to it. The command gets a
    /// null parameter, and a null command makes the click do nothing.
    /// </summary>
    public void LinkClicked(object sender, EventArgs e) => LinkClickCommand?.Execute(null);
}
