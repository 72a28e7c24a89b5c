/*
 * Shows a list row with a left image, a title, detail text, a right accessory and a background
 * colour, all set through bindable properties. Title and DetailText have no change handlers. The
 * other three handlers push each new value onto child elements built by InitializeComponent: the
 * colour goes onto Grid, and the accessory kind sets RightAccessoryImage's visibility and source.
 */
namespace JalneTia {
    public partial class LabelListItem : ContentView {
        
        public ImageSource LeftAccessory {
            get { return (ImageSource)GetValue(LeftAccessoryProperty); }
            set { SetValue(LeftAccessoryProperty, value); }
        }
        public string Title {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string DetailText {
            get { return (string)GetValue(DetailTextProperty); }
            set { SetValue(DetailTextProperty, value); }
        }
        public string RightAccessoryType {
            get { return (string)GetValue(RightAccessoryTypeProperty); }
            set { SetValue(RightAccessoryTypeProperty, value); }
        }
        public Color BackgroundColor {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
        public static BindableProperty LeftAccessoryProperty = BindableProperty.Create("LeftAccessory", typeof(ImageSource), typeof(LabelListItem), default(ImageSource), propertyChanged: (b, o, n) => ((LabelListItem)b).LeftAccessoryImage.IsVisible = string.IsNullOrEmpty(n as string));
        public static BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(LabelListItem));
        public static BindableProperty DetailTextProperty = BindableProperty.Create("DetailText", typeof(string), typeof(LabelListItem));
        public static BindableProperty RightAccessoryTypeProperty = BindableProperty.Create("RightAccessoryType", typeof(string), typeof(LabelListItem), propertyChanged: RightAccessoryTypeChanged);
        /// <summary>
        /// The binding is OneWay by default, and the change handler copies the colour onto the
        /// inner Grid.
        /// </summary>
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(LabelListItem), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: BackgroundColorChanged);
        static void BackgroundColorChanged(BindableObject bindable, object oldvalue, object newvalue) {
            LabelListItem instance = bindable as LabelListItem;
            if (instance == null)
                return;
            Color value = (Color)newvalue;
            instance.Grid.BackgroundColor = value;
        }
        /// <summary>
        /// Builds the XAML-defined children (Grid, LeftAccessoryImage, RightAccessoryImage) that
        /// the property-changed handlers write to, so those handlers depend on this having run.
        /// </summary>
        public LabelListItem() {
            this.InitializeComponent();
        }

        static void RightAccessoryTypeChanged(BindableObject bindable, object oldvalue, object newvalue) {
            var oldBool = oldvalue as string;
            var newBool = newvalue as string;
            // Does nothing when the kind has not changed, and two nulls also count as equal.
            if (string.Equals(oldBool, newBool))
                return;
            LabelListItem instance = bindable as LabelListItem;
            if (instance == null)
                return;
            // Only the exact, case-sensitive strings "Disclosure" and "ExternalLink" show the
            // right image. For example, "Disclosure" loads "add" and "ExternalLink" loads
            // "add_blue".
            switch (newBool) {
                case "Disclosure":
                    instance.RightAccessoryImage.IsVisible = true;
                    instance.RightAccessoryImage.Source = ImageSourceHelper.GetImageSource("add");
                    break;
                case "ExternalLink":
                    instance.RightAccessoryImage.IsVisible = true;
                    instance.RightAccessoryImage.Source = ImageSourceHelper.GetImageSource("add_blue");
                    break;
                // Null or any other text, such as "disclosure" in lower case, hides the right
                // image but leaves its last Source in place.
                default:
                    instance.RightAccessoryImage.IsVisible = false;
                    break;

            }
        }
    }
}
