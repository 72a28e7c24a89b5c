/*
 * Renders a borderless picker on Android with zero padding, a configurable placeholder (hint)
 * colour and an optional image drawn at the right edge as the native control's background. The
 * hint colour is applied when the element is attached, on every property change, and whenever the
 * picker's Items collection changes. The image background is set when the element is attached and
 * again only when the Image property changes. OnElementChanged moves the Items handler from the
 * old element to the new one.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia
{
    public class BorderlessPickerRenderer : PickerRenderer
    {
        public BorderlessPickerRenderer(Context context) : base(context) { }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (base.Control is null || base.Element is null) return;
            base.Control.SetPadding(0,0,0,0);
            if (base.Element is BorderlessPicker element)
            {
                base.Control.SetHintTextColor(element.PlaceholderTextColor.ToAndroid());
                // The image background is rebuilt only for an Image change, and a null image
                // leaves the existing background in place.
                if (e.PropertyName == "Image" && element.Image != null)
                    base.Control.Background = this.AddPickerStyles(element.Image);
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.Picker> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                e.OldElement.Items.CollectionChanged -= FixPlaceholderColorOnCollectionChanged;

            if((base.Element as BorderlessPicker) is BorderlessPicker element)
            {
                if (element.Image != null)
                    base.Control.Background = this.AddPickerStyles(element.Image);
                base.Control.SetHintTextColor(element.PlaceholderTextColor.ToAndroid());
            }
            
            if (e.NewElement != null)
                e.NewElement.Items.CollectionChanged += FixPlaceholderColorOnCollectionChanged;
        }

        /// <summary>
        /// Re-applies the hint colour when items are added or removed, and does nothing for pickers
        /// that are not a BorderlessPicker.
        /// </summary>
        private void FixPlaceholderColorOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if ((base.Element as BorderlessPicker) is BorderlessPicker element)
                base.Control.SetHintTextColor(element.PlaceholderTextColor.ToAndroid());
        }

        /// <summary>
        /// Wraps the scaled image in a one-layer LayerDrawable whose only layer has zero insets on
        /// all four sides.
        /// </summary>
        public LayerDrawable AddPickerStyles(Microsoft.Maui.Controls.ImageSource imageSource)
        {
            LayerDrawable layerDrawable = new LayerDrawable(new Drawable[1]
            {
                (Drawable) this.GetDrawable(imageSource)
            });
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }

        private BitmapDrawable GetDrawable(Microsoft.Maui.Controls.ImageSource imageSource)
        {
            // The image source becomes a bitmap rescaled with filtering to 30 by 30 pixels. Right
            // gravity draws it at that size against the right edge instead of stretching it across
            // the control.
            var bitmap = ImageSourceExtensions.ToBitmapDrawable((Microsoft.Maui.Controls.ImageSource)imageSource, this.Context).Bitmap;

            return new BitmapDrawable(this.Resources, Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, 30, 30, true))
            {
                Gravity = Android.Views.GravityFlags.Right
            };
        }
    }
}
