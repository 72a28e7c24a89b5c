/*
 * Renders buttons that take the element's Padding converted to pixels, and sizes them when
 * attached to the window. Buttons with text get a fixed text size, a minimum width and centred
 * text. Textless buttons that have a background are left-aligned and wrap their content.
 */
using System.ComponentModel;
using Android.Content;
using Android;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat;
using Microsoft.Maui.Platform;
using Button = AndroidX.AppCompat.Widget.AppCompatButton;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

namespace JalneTia
{
    public class CompactButtonRenderer : ButtonRenderer
    {
        public CompactButtonRenderer(Context context) : base(context) { }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (base.Control == null) return;
            if (base.Element == null) return;

            // Only a Padding change is handled. For example, a left padding of 10 at a density of
            // 2.625 becomes 26.25 pixels, and the int cast truncates it to 26.
            if (e.PropertyName == "Padding")
            {
                // Padding is converted from device-independent units to pixels, then to int.
                base.Control.SetPadding((int)Context.ToPixels(base.Element.Padding.Left), (int)Context.ToPixels(base.Element.Padding.Top), (int)Context.ToPixels(base.Element.Padding.Right), (int)Context.ToPixels(base.Element.Padding.Bottom));
            }
        }

        protected override void OnAttachedToWindow()
        {
            if (base.Control == null)
                return;

            // When there is neither text nor a background, the method returns before
            // base.OnAttachedToWindow runs.
            if (!string.IsNullOrEmpty(base.Control.Text))
            {
                base.Control.SetTextSize(ComplexUnitType.Px, this.Resources.GetDimensionPixelSize(Resource.Dimension.input_text_size));
                base.Control.SetMinWidth(this.Resources.GetDimensionPixelSize(Resource.Dimension.FormsButtonRenderer_Width));
                base.Control.Gravity = Android.Views.GravityFlags.Center;
            }
            else if (base.Control.Background != null)
            {
                base.Control.Gravity = Android.Views.GravityFlags.Left;
                base.Control.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            }
            else
                return;
            base.OnAttachedToWindow();
        }

        protected override AppCompatButton CreateNativeControl()
        {
            // The third argument is passed as the default style attribute, and the null attribute
            // set means no XML attributes are supplied.
            return new AppCompatButton(this.Context, null, 16973846);
        }
    }
}
