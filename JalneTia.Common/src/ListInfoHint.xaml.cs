/*
 * A hint row for lists: a frame holding an icon, a text and a bottom strip plus a spacer view
 * below it. Each bindable property's change callback copies the new value onto one child view or
 * onto the frame's own background. Defaults never raise those callbacks, so the constructor copies
 * every default except Text once, right after the children are built. Text starts as null and
 * reaches the child only when it is set.
 */
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace JalneTia
{
    public partial class ListInfoHint : Microsoft.Maui.Controls.Frame
    {
        /// <summary>
        /// Declared through Create, not CreateAttached, so every callback below receives a
        /// ListInfoHint as bindable.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ListInfoHint), defaultValue: null, propertyChanged: TextChanged, defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        /// <summary>
        /// Default colours come from StyleHelper and reach the child views only through
        /// SetupDefaults until a value is assigned.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ListInfoHint), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, defaultValue: StyleHelper.InfoBlue, propertyChanged: TextColorChanged);
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public static readonly BindableProperty BackgroundBehindColorProperty = BindableProperty.Create(nameof(BackgroundBehindColor), typeof(Color), typeof(ListInfoHint), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, defaultValue: StyleHelper.Paper, propertyChanged: BackgroundBehindColorChanged);
        public Color BackgroundBehindColor { get => (Color)GetValue(BackgroundBehindColorProperty); set => SetValue(BackgroundBehindColorProperty, value); }

        /// <summary>
        /// Despite the name, this colour goes only to BottomBorder; the frame's own background
        /// comes from FrameBackgroundColor.
        /// </summary>
        public static readonly BindableProperty FrameBorderColorProperty = BindableProperty.Create(nameof(FrameBorderColor), typeof(Color), typeof(ListInfoHint), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, defaultValue: StyleHelper.InfoBlue, propertyChanged: FrameBorderColorChanged);
        public Color FrameBorderColor { get => (Color)GetValue(FrameBorderColorProperty); set => SetValue(FrameBorderColorProperty, value); }

        public static readonly BindableProperty FrameBackgroundColorProperty = BindableProperty.Create(nameof(FrameBackgroundColor), typeof(Color), typeof(ListInfoHint), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, defaultValue: StyleHelper.InfoBlueTint, propertyChanged: FrameBackgroundColorChanged);
        public Color FrameBackgroundColor { get => (Color)GetValue(FrameBackgroundColorProperty); set => SetValue(FrameBackgroundColorProperty, value); }

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ListInfoHint), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, defaultValue: ImageSourceHelper.InfoIcon, propertyChanged: ImageSourceChanged);
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }

        public static readonly BindableProperty ImageTintProperty = BindableProperty.Create(nameof(ImageTint), typeof(Color), typeof(ListInfoHint), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, defaultValue: StyleHelper.InfoBlue, propertyChanged: ImageTintChanged);
        public Color ImageTint { get => (Color)GetValue(ImageTintProperty); set => SetValue(ImageTintProperty, value); }

        /// <summary>
        /// The default must be the float 8f because the property's type is float; an int literal
        /// such as 8 would not match that type.
        /// </summary>
        public static readonly BindableProperty BottomPaddingProperty = BindableProperty.Create(nameof(BottomPadding), typeof(float), typeof(ListInfoHint), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, defaultValue: 8f, propertyChanged: BottomPaddingChanged);
        public float BottomPadding { get => (float)GetValue(BottomPaddingProperty); set => SetValue(BottomPaddingProperty, value); }

        public ListInfoHint()
        {
            // Must run before SetupDefaults, which writes to the child views this call creates.
            InitializeComponent();
            SetupDefaults();
        }
        
        /// <summary>
        /// Needed because assigning a default never raises propertyChanged, so without it the
        /// children would keep their own initial values. Values set later, in markup or by binding,
        /// replace these through the callbacks.
        /// </summary>
        private void SetupDefaults()
        {
            InfoText.TextColor = TextColor;
            BottomBorder.Color = FrameBorderColor;
            BackgroundColor = FrameBackgroundColor;
            Icon.Source = ImageSource;
            Icon.TintColor = ImageTint;
            // Fill and Start are not bindable properties here; they are plain assignments that
            // later code may override.
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;
            // PaddingView separates the hint from what follows; its height in device-independent
            // units is BottomPadding, 8 unless changed.
            PaddingView.Color = BackgroundBehindColor;
            PaddingView.HeightRequest = BottomPadding;
        }

        /// <summary>
        /// Null or a non-string value clears the text, because the as cast yields null.
        /// </summary>
        private static void TextChanged(BindableObject bindable, object value, object newValue)
        {
            (bindable as ListInfoHint).InfoText.Text = newValue as string;
        }

        private static void TextColorChanged(BindableObject bindable, object value, object newValue)
        {
            (bindable as ListInfoHint).InfoText.TextColor = (Color)newValue;
        }

        private static void FrameBorderColorChanged(BindableObject bindable, object value, object newValue)
        {
            (bindable as ListInfoHint).BottomBorder.Color = (Color)newValue;
        }

        private static void BackgroundBehindColorChanged(BindableObject bindable, object value, object newValue)
        {
            (bindable as ListInfoHint).PaddingView.Color = (Color)newValue;
        }

        /// <summary>
        /// Unboxes newValue directly to float, then assigns it to HeightRequest, which is a double.
        /// </summary>
        private static void BottomPaddingChanged(BindableObject bindable, object value, object newValue)
        {
            (bindable as ListInfoHint).PaddingView.HeightRequest = (float)newValue;
        }

        /// <summary>
        /// Sets the frame's own BackgroundColor, so the whole hint behind its children takes this
        /// colour.
        /// </summary>
        private static void FrameBackgroundColorChanged(BindableObject bindable, object value, object newValue)
        {
            (bindable as ListInfoHint).BackgroundColor = (Color)newValue;
        }

        /// <summary>
        /// The as cast turns a non-ImageSource value into null, which removes the icon's picture.
        /// </summary>
        private static void ImageSourceChanged(BindableObject bindable, object value, object newValue)
        {
            ListInfoHint listInfoHint = bindable as ListInfoHint;
            ImageSource source = newValue as ImageSource;
            listInfoHint.Icon.Source = source;
        }

        /// <summary>
        /// The tint is applied to the icon only; text and border colours come from their own
        /// properties.
        /// </summary>
        private static void ImageTintChanged(BindableObject bindable, object value, object newValue)
        {
            ListInfoHint listInfoHint = bindable as ListInfoHint;
            Color tintColor = (Color)newValue;
            listInfoHint.Icon.TintColor = tintColor;
        }
    }
}
