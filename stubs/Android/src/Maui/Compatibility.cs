// Stands in for MAUI's Android compatibility layer that the net10.0 Microsoft.Maui.Controls package leaves out
// (Microsoft.Maui.Controls.Compatibility.Platform.Android with its FileImageSourceHandler, and its AppCompat and FastRenderers namespaces), and for the
// Android members of Microsoft.Maui.Platform (MauiPicker, Color.ToPlatform, Context.ToPixels) and IMauiContext.Context.
// A renderer is an Android view that holds its MAUI element and one native control: SetElement raises
// OnElementChanged, the element's property changes reach OnElementPropertyChanged, SetNativeControl adds the control.
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Microsoft.Maui.Controls.Platform;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using MColor = Microsoft.Maui.Graphics.Color;

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public static class ColorExtensions
    {
        public static AColor ToAndroid(this MColor color) => color == null ? AColor.Transparent
            : new AColor((int)(color.Red * 255), (int)(color.Green * 255), (int)(color.Blue * 255), (int)(color.Alpha * 255));

        public static AColor ToAndroid(this MColor color, AColor defaultColor) => color == null ? defaultColor : color.ToAndroid();
    }

    public abstract class VisualElementRenderer<TElement> : FrameLayout where TElement : Element
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }

        /// <summary>
        /// Unlike MAUI's renderer, SetElement here only moves the property-changed subscription to
        /// the new element and calls OnElementChanged; no ElementChanged event is raised.
        /// </summary>
        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    /// <summary>
    /// CreateNativeControl in this stub builds the control through its constructor that takes a
    /// Context, where MAUI's base returns null and leaves creation to derived renderers.
    /// </summary>
    public abstract class ViewRenderer<TView, TPlatformView> : VisualElementRenderer<TView> where TView : View where TPlatformView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TPlatformView Control { get; private set; }

        /// <summary>The native control a renderer makes for its element when it makes none itself.</summary>
        protected virtual TPlatformView CreateNativeControl() => (TPlatformView)Activator.CreateInstance(typeof(TPlatformView), Context);

        protected void SetNativeControl(TPlatformView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            if (control != null)
                AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    /// <summary>The edit text of Entry and Editor renderers.</summary>
    public class FormsEditText : AppCompatEditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    /// <summary>Creates a FormsEditText showing the entry's text, placeholder and keyboard settings.</summary>
    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                var editText = CreateNativeControl();
                editText.TextChanged += (s, a) => Element?.SetValue(Entry.TextProperty, editText.Text);
                SetNativeControl(editText);
            }
            Control.Text = e.NewElement.Text;
            Control.Hint = e.NewElement.Placeholder;
            Control.Enabled = e.NewElement.IsEnabled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null)
                return;
            if (e.PropertyName == Entry.TextProperty.PropertyName && Control.Text != Element.Text)
                Control.Text = Element.Text;
            else if (e.PropertyName == Entry.PlaceholderProperty.PropertyName)
                Control.Hint = Element.Placeholder;
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
                Control.Enabled = Element.IsEnabled;
        }
    }

    /// <summary>Creates an edit text showing the date in the element's format; a tap on it opens the date dialog.</summary>
    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                SetNativeControl(new EditText(Context) { Focusable = false });
                Control.Click += (s, a) =>
                {
                    var date = Element.Date ?? System.DateTime.Today;
                    CreateDatePickerDialog(date.Year, date.Month - 1, date.Day).Show();
                };
            }
            UpdateDate();
        }

        protected virtual global::Android.App.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
            => new global::Android.App.DatePickerDialog(Context, (o, e) => Element.Date = e.Date, year, month, day);

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == DatePicker.DateProperty.PropertyName || e.PropertyName == DatePicker.FormatProperty.PropertyName)
                UpdateDate();
        }

        void UpdateDate() => Control.Text = Element.Date?.ToString(Element.Format);
    }

    /// <summary>Creates an edit text showing the time in the element's format; a tap on it opens the time dialog.</summary>
    public class TimePickerRenderer : ViewRenderer<TimePicker, EditText>
    {
        public TimePickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                SetNativeControl(new EditText(Context) { Focusable = false });
                Control.Click += (s, a) =>
                {
                    var time = Element.Time ?? System.TimeSpan.Zero;
                    CreateTimePickerDialog(time.Hours, time.Minutes).Show();
                };
            }
            UpdateTime();
        }

        /// <summary>
        /// The dialog always opens in 12-hour mode here, since false is passed for the 24-hour
        /// flag; MAUI's renderer picks 24-hour mode from the format or the device setting.
        /// </summary>
        protected virtual global::Android.App.TimePickerDialog CreateTimePickerDialog(int hours, int minutes)
            => new global::Android.App.TimePickerDialog(Context, (o, e) => Element.Time = new System.TimeSpan(e.HourOfDay, e.Minute, 0), hours, minutes, false);

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == TimePicker.TimeProperty.PropertyName || e.PropertyName == TimePicker.FormatProperty.PropertyName)
                UpdateTime();
        }

        void UpdateTime() => Control.Text = Element.Time.HasValue ? System.DateTime.Today.Add(Element.Time.Value).ToString(Element.Format) : string.Empty;
    }

    /// <summary>Creates an Android WebView that loads the element's URL source.</summary>
    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
                SetNativeControl(new global::Android.Webkit.WebView(Context));
            // Only a URL source is loaded, and only when the element is set; an HTML source shows
            // nothing, and a later change of Source is not followed, unlike MAUI's renderer.
            if (e.NewElement.Source is UrlWebViewSource url)
                Control.LoadUrl(url.Url);
        }
    }

    /// <summary>Loads a file image source: the file on disk, else the drawable resource of that name.</summary>
    public sealed class FileImageSourceHandler
    {
        public Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default)
        {
            var file = (imagesource as FileImageSource)?.File;
            if (string.IsNullOrEmpty(file))
                return Task.FromResult<global::Android.Graphics.Bitmap>(null);
            if (System.IO.File.Exists(file))
                return Task.FromResult(global::Android.Graphics.BitmapFactory.DecodeFile(file));
            var id = context.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(file).ToLowerInvariant(), "drawable", context.PackageName);
            return Task.FromResult(id == 0 ? null : global::Android.Graphics.BitmapFactory.DecodeResource(context.Resources, id));
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat
{
    /// <summary>Creates an AppCompatButton showing the button's text, raising the element's click.</summary>
    public class ButtonRenderer : ViewRenderer<Button, AppCompatButton>
    {
        public ButtonRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                var button = CreateNativeControl();
                button.Click += (s, a) => ((IButtonController)Element)?.SendClicked();
                SetNativeControl(button);
            }
            // Only the text is carried over and followed; MAUI's button renderer also maps font,
            // colours, padding and image.
            Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName)
                Control.Text = Element.Text;
        }
    }

    /// <summary>Creates an edit text showing the selected item of the picker.</summary>
    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }

        protected override EditText CreateNativeControl() => new EditText(Context) { Focusable = false };

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            // No click handler is attached, so tapping the field opens nothing here, whereas
            // MAUI's picker renderer shows a dialog listing the items; changes to Items are also
            // not followed.
            if (Control == null)
                SetNativeControl(CreateNativeControl());
            UpdatePicker();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Picker.SelectedIndexProperty.PropertyName || e.PropertyName == Picker.TitleProperty.PropertyName)
                UpdatePicker();
        }

        void UpdatePicker()
        {
            Control.Hint = Element.Title;
            Control.Text = Element.SelectedIndex >= 0 && Element.SelectedIndex < Element.Items.Count ? Element.Items[Element.SelectedIndex] : null;
        }
    }

    /// <summary>Creates a SwitchCompat kept in step with the switch's IsToggled.</summary>
    public class SwitchRenderer : ViewRenderer<Switch, SwitchCompat>
    {
        public SwitchRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                var toggle = CreateNativeControl();
                toggle.CheckedChange += (s, a) => Element?.SetValue(Switch.IsToggledProperty, a.IsChecked);
                SetNativeControl(toggle);
            }
            Control.Checked = e.NewElement.IsToggled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Switch.IsToggledProperty.PropertyName)
                Control.Checked = Element.IsToggled;
        }
    }

    public class FrameRenderer : ViewRenderer<Frame, CardView>
    {
        public FrameRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            // Only the corner radius is taken, once at creation; the Frame's content is not
            // rendered into the card, and later property changes are ignored, unlike MAUI's frame
            // renderer.
            if (e.NewElement != null && Control == null)
                SetNativeControl(new CardView(Context) { Radius = e.NewElement.CornerRadius });
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android.FastRenderers
{
    /// <summary>Creates an image view for the image element.</summary>
    public class ImageRenderer : ViewRenderer<Image, ImageView>
    {
        public ImageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            // The image view stays empty: the element's Source is never loaded, unlike MAUI's
            // image renderer.
            if (e.NewElement != null && Control == null)
                SetNativeControl(new ImageView(Context));
        }
    }
}

namespace Microsoft.Maui.Platform
{
    /// <summary>The edit text that MAUI's PickerHandler shows on Android; a tap opens the item list.</summary>
    public class MauiPicker : AppCompatEditText
    {
        public MauiPicker(Context context) : base(context)
        {
            Focusable = false;
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToPlatform(this MColor color) => Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(color);
    }

    public static class ContextExtensions
    {
        /// <summary>Device-independent units to pixels at the display's density, rounded up as MAUI does.</summary>
        public static float ToPixels(this Context context, double dp) => (float)System.Math.Ceiling(dp * (context?.Resources?.DisplayMetrics?.Density ?? 1f));
    }
}

namespace Microsoft.Maui
{
    public static class MauiContextAndroid
    {
        /// <summary>The Android context of a MAUI context: the current activity, else the application.</summary>
        extension(IMauiContext mauiContext)
        {
            public Context Context => (Context)ApplicationModel.PlatformAndroid.Current ?? global::Android.App.Application.Context;
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Hosting
{
    /// <summary>
    /// Compatibility renderers registered for MAUI controls: the control type maps to the renderer type that draws it.
    /// </summary>
    public static class MauiHandlersCollectionExtensions
    {
        public static IReadOnlyDictionary<Type, Type> CompatibilityRenderers => Renderers;

        static readonly Dictionary<Type, Type> Renderers = new Dictionary<Type, Type>();

        public static IMauiHandlersCollection AddCompatibilityRenderer(this IMauiHandlersCollection handlersCollection, Type controlType, Type rendererType)
        {
            // Unlike MAUI, which also registers a handler for the control in the collection, this
            // only records the pair in a static table and returns the collection unchanged; a
            // second call for the same control type replaces the earlier renderer.
            Renderers[controlType] = rendererType;
            return handlersCollection;
        }
    }
}
