/*
 * Tints an image on Android by applying its TintColor as a colour filter whenever the element is
 * attached or its tint or source changes, with Transparent meaning no tint.
 */
using Android.Graphics;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia
{
    public class TintableImageRenderer : ImageRenderer
    {
        public TintableImageRenderer(Android.Content.Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.Image> e)
        {
            base.OnElementChanged(e);
            SetTint();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == TintableImage.TintColorProperty.PropertyName || e.PropertyName == Microsoft.Maui.Controls.Image.SourceProperty.PropertyName)
            {
                SetTint();
            }
        }

        private void SetTint()
        {
            if (Control == null || Element == null)
                return;

            // Only an exact Transparent colour turns tinting off. Any existing filter is then
            // cleared, so switching back to Transparent removes a previous tint.
            if (((TintableImage)Element).TintColor.Equals(Microsoft.Maui.Graphics.Colors.Transparent))
            {
                if (Control.ColorFilter != null)
                {
                    // remove the tint
                    this.Control.ClearColorFilter();
                }
                return;
            }

            // SrcIn keeps the image's alpha and replaces its colours with the tint, so opaque
            // pixels become solid TintColor.
            var colorFilter = new PorterDuffColorFilter(((TintableImage)Element).TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
            Control.SetColorFilter(colorFilter);
        }
    }
}
