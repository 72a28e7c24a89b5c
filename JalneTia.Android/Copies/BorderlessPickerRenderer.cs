/*
 * Renders a BorderlessPicker on Android without padding and keeps its hint text in the element's
 * placeholder colour. It can also replace the control's background with the element's image,
 * scaled to 30×30 and aligned right. The placeholder colour is set when the element changes, on
 * every property change, and whenever the picker's item collection changes. That last case is
 * handled by a collection handler that is moved from the old element to the new one.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using System.ComponentModel;
using Color = Android.Graphics.Color;
using System.Collections.Specialized;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class BorderlessPickerRenderer : PickerRenderer
    {
        public BorderlessPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control == null || Element == null)
            {
                return;
            }

            // Padding is cleared for any picker element before the BorderlessPicker type check.
            Control.SetPadding(0, 0, 0, 0);
            
            if (!(Element is BorderlessPicker element))
            {
                return;
            }

            Control.SetHintTextColor(element.PlaceholderTextColor.ToAndroid());

            // The background is replaced only when the Image property itself changes to a non-null
            // value. Setting Image to null leaves the previous background in place.
            if (e.PropertyName == "Image" && element.Image != null)
            {
                Control.Background = AddPickerStyles(element.Image);
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                // The handler is unhooked from the old element's Items, so a replaced element no
                // longer calls into this renderer.
                e.OldElement.Items.CollectionChanged -= FixPlaceholderColorOnCollectionChanged;
            }

            if (Element is BorderlessPicker target)
            {
                if (target.Image != null)
                {
                    Control.Background = AddPickerStyles(target.Image);
                }

                Control.SetHintTextColor(target.PlaceholderTextColor.ToAndroid());
            }

            if (e.NewElement != null)
            {
                e.NewElement.Items.CollectionChanged += FixPlaceholderColorOnCollectionChanged;
            }
        }

        /// <summary>
        /// The hint colour is set again after any kind of change to the items.
        /// </summary>
        private void FixPlaceholderColorOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Element is BorderlessPicker target)
            {
                Control.SetHintTextColor(target.PlaceholderTextColor.ToAndroid());
            }
        }

        /// <summary>
        /// The single bitmap is wrapped in a one-layer LayerDrawable with zero inset on every side.
        /// The bitmap's right gravity then decides where the image sits within the control's
        /// bounds.
        /// </summary>
        public LayerDrawable AddPickerStyles(FileImageSource imageSource)
        {
            var layers = new Drawable[]
            {
                GetDrawable(imageSource)
            };

            var layerDrawable = new LayerDrawable(layers);

            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }

        private BitmapDrawable GetDrawable(FileImageSource imageSource)
        {
            // The image must resolve to a BitmapDrawable. The cast throws for any other drawable
            // type.
            var sourceBitmap =
                ((BitmapDrawable)ResourceManager.GetDrawable(Context, imageSource)).Bitmap;

            return new BitmapDrawable(Resources,
                Android.Graphics.Bitmap.CreateScaledBitmap(sourceBitmap, 30, 30, true))
            {
                Gravity = GravityFlags.Right
            };
        }
    }
}
