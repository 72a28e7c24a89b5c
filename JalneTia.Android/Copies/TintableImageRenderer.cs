/*
 * Renders TintableImage elements on Android, painting the image in a single tint color. The tint
 * is applied when the element is assigned and again whenever the tint color or the image source
 * changes. A transparent tint color removes any existing filter instead.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

namespace JalneTia
{
    public class TintableImageRenderer : ImageRenderer
    {
        public TintableImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            SetTint();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only tint color and source changes re-tint the image; other property changes leave
            // the filter as it is.
            if (e.PropertyName == TintableImage.TintColorProperty.PropertyName || e.PropertyName == Image.SourceProperty.PropertyName)
            {
                SetTint();
            }
        }

        private void SetTint()
        {
            if (Control == null || Element == null)
            {
                return;
            }
            if (((TintableImage)Element).TintColor.Equals(Color.Transparent))
            {
                if (Control.ColorFilter != null)
                {
                    Control.ClearColorFilter();
                }
                return;
            }
            // SrcIn keeps the image's alpha and replaces its colors with the tint, so opaque
            // pixels take the tint color and transparent ones stay clear.
            var filter = new PorterDuffColorFilter(((TintableImage)Element).TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
            Control.SetColorFilter(filter);
        }
    }
}
