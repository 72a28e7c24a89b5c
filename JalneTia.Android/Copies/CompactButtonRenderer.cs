/*
 * Renders Forms buttons on Android as compact native buttons. Padding changes on the element are
 * pushed to the native control in pixels. When the view attaches to a window, text buttons get a
 * fixed font size, a minimum width and centred text, while text-less buttons with a background are
 * left-aligned and wrap their content. CreateNativeControl builds the native control with an
 * explicit style.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;
using GravityFlags = Android.Views.GravityFlags;

namespace JalneTia
{
	public class CompactButtonRenderer : ButtonRenderer
	{
		public CompactButtonRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			// Property changes can arrive before the native control exists or after the element is
			// gone; both cases are ignored.
			if (Control == null)
			{
				return;
			}

			if (Element == null)
			{
				return;
			}

			// Padding values are converted from device-independent units to pixels, so fractions are truncated.
			if (e.PropertyName == nameof(Xamarin.Forms.Button.Padding))
			{
				Control.SetPadding((int)Context.ToPixels(Element.Padding.Left), 
				                   (int)Context.ToPixels(Element.Padding.Top), 
				                   (int)Context.ToPixels(Element.Padding.Right), 
				                   (int)Context.ToPixels(Element.Padding.Bottom));
			}
		}

		protected override void OnAttachedToWindow()
		{
			if (Control == null)
			{
				return;
			}

			// The branch is chosen by the native control's text, so an empty or null label takes
			// the icon-style path.
			if (!string.IsNullOrEmpty(Control.Text))
			{
				// Both dimensions are read as pixel sizes, so the text size is set in Px units to
				// avoid a second density scaling.
				Control.SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.font_alpha));
				Control.SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.one_third_of_screen));
				Control.Gravity = GravityFlags.Center;
			}
			else
			{
				// A button with neither text nor background returns before the base attach
				// handling runs.
				if (Control.Background == null)
				{
					return;
				}

				Control.Gravity = GravityFlags.Left;
				Control.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			}

			base.OnAttachedToWindow();
		}

		// for preventing background color differences, explicitly set the style
		protected override Button CreateNativeControl()
		{
			return new Button(Context, null, 16973846);
		}
	}
}
