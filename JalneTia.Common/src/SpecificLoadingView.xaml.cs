/*
 * Shows a loading message. The bindable LoadingText property, bound one-way by default, copies
 * each new value into LoadingTextLabel from the XAML through a change callback.
 */
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalneTia
{
    [XamlFilePath("Views/System/SpecificLoadingView.xaml")]
    public partial class SpecificLoadingView : ContentView
    {
        /// <summary>
        /// The default is null, and the callback runs only on a change, so the label keeps its XAML
        /// text until LoadingText is set.
        /// </summary>
        public static BindableProperty LoadingTextProperty = BindableProperty.Create(
            nameof(LoadingText),
            typeof(string),
            typeof(SpecificLoadingView),
            default(string),
            Xamarin.Forms.BindingMode.OneWay,
            propertyChanged: LoadingTextChanged);

        public string LoadingText
        {
            get => (string)GetValue(LoadingTextProperty);
            set => SetValue(LoadingTextProperty, value);
        }

        private static void LoadingTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Any non-string value becomes null through the as cast, which clears the label
            // instead of throwing.
            var newLoadingText = newvalue as string;

            // The direct cast relies on this callback being registered only for this type.
            var indicator = (SpecificLoadingView)bindable;
            indicator.LoadingTextLabel.Text = newLoadingText;
        }

        public SpecificLoadingView()
        {
            InitializeComponent();
        }
    }
}
