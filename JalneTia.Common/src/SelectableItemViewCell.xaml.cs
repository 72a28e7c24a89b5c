/*
 * Backs a list cell whose XAML layout defines a label, a checkbox image and an item image, and
 * four bindable properties carry values into those elements. Each property's change callback
 * writes straight to the matching named child. The callbacks fire only when a value changes, so
 * until a property is set, the children keep whatever the XAML gives them.
 */
using System.Runtime.CompilerServices;

namespace JalneTia
{
    public partial class SelectableItemViewCell : ViewCell
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                nameof(Text),
                typeof(string),
                typeof(SelectableItemViewCell),
                null,
                Microsoft.Maui.Controls.BindingMode.OneWay,
                null,
                OnTextPropertyChanged);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(
                nameof(TextColor),
                typeof(Color),
                typeof(SelectableItemViewCell),
                null,
                Microsoft.Maui.Controls.BindingMode.OneWay,
                null,
                OnTextColorPropertyChanged);

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(
                nameof(IsSelected),
                typeof(bool),
                typeof(SelectableItemViewCell),
                null,
                Microsoft.Maui.Controls.BindingMode.OneWay,
                null,
                OnIsSelectedPropertyChanged);

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        
        public static readonly BindableProperty RepresentationImageProperty =
            BindableProperty.Create(
                nameof(RepresentationImage),
                typeof(byte[]),
                typeof(SelectableItemViewCell),
                null,
                Microsoft.Maui.Controls.BindingMode.OneWay,
                null,
                RepresentationImagePropertyChanged);

        public byte[] RepresentationImage
        {
            get => (byte[])GetValue(RepresentationImageProperty);
            set => SetValue(RepresentationImageProperty, value);
        }
        
        public SelectableItemViewCell()
        {
            // Creates the named children ItemDisplayName, ItemCheckBox and ItemImage that the
            // callbacks below write to, so it must run before any property value reaches the cell.
            InitializeComponent();
        }
        
        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SelectableItemViewCell)bindable;
            // A null text is passed through unchanged and clears the label.
            control.ItemDisplayName.Text = (string)newValue;
        }

        private static void OnTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SelectableItemViewCell)bindable;
            control.ItemDisplayName.TextColor = (Color)newValue;
        }
        

        private static void OnIsSelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SelectableItemViewCell)bindable;
            // The checkbox is an image rather than a control: true shows the active image and
            // false shows the empty one.
            var imageSource = (bool)newValue ? ImageSourceHelper.ActiveCheckbox : ImageSourceHelper.EmptyCheckbox;
            control.ItemCheckBox.Source = (FileImageSource)imageSource;
        }
        
        private static void RepresentationImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SelectableItemViewCell)bindable;
            // Any value that is not a byte array, including null, takes the else branch and hides
            // the image.
            if (newValue is byte[] imageData)
            {
                control.ItemImage.Source = new StreamImageSource
                {
                    Stream = _ => (Task.FromResult<Stream>(new MemoryStream(imageData)))
                };
                // The image is made visible only once a source exists, and it is hidden again
                // whenever the data is removed.
                control.ItemImage.IsVisible = true;
            }
            else
            {
                control.ItemImage.IsVisible = false;
            }
        }
    }
}
