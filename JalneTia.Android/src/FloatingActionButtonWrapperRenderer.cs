/*
 * Renders a floating action button for a wrapper element and gives the element animated show and
 * hide functions. On element change it creates the native button hidden, installs FabShow and
 * FabHide as the element's ShowFunc and HideFunc, and forwards clicks to the element. Both
 * animations scale and fade the element in parallel over the same duration.
 */
using System.Threading.Tasks;
using Android.Content;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using ViewExtensions = Microsoft.Maui.Controls.ViewExtensions;

namespace JalneTia
{
	public class FloatingActionButtonWrapperRenderer : ViewRenderer<FloatingActionButtonWrapper, FloatingActionButton>
	{
		FloatingActionButton _floatingActionButton;

		/// <summary>
		/// Duration in milliseconds passed to both ScaleTo and FadeTo.
		/// </summary>
		readonly uint _animationTime = 75;

		public FloatingActionButtonWrapperRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(Microsoft.Maui.Controls.Platform.ElementChangedEventArgs<FloatingActionButtonWrapper> e)
		{
			base.OnElementChanged(e);

			if (Element == null)
			{
				return;
			}

			// Create a FloatingActionButton
			_floatingActionButton = new FloatingActionButton(Context);
			_floatingActionButton.SetImageResource(Resource.Drawable.fabgreen);
			_floatingActionButton.Visibility = Android.Views.ViewStates.Gone;

			SetNativeControl(_floatingActionButton);

			Element.ShowFunc = FabShow;
			Element.HideFunc = FabHide;

			// wire up events
			_floatingActionButton.Click += (sender, args) => Element.OnFabClicked();

			_floatingActionButton.Elevation = 14;
		}

		async Task FabShow()
		{
			if (Element == null)
			{
				return;
			}

			// Starting at zero scale and opacity before making the button visible keeps it from
			// flashing at full size before the animation.
			Element.Scale = 0;
			Element.Opacity = 0;

			_floatingActionButton.Visibility = Android.Views.ViewStates.Visible;

			await Task.WhenAll(Element.ScaleTo(1, _animationTime),
							   Element.FadeTo(1, _animationTime));
		}

		async Task FabHide()
		{
			if (Element == null)
			{
				return;
			}

			// When the button already reports it isn't visible, nothing is animated, so hiding
			// twice doesn't replay the animation.
			if (!_floatingActionButton.Visible)
			{
				return;
			}

			Element.Scale = 1;
			Element.Opacity = 1;

			_floatingActionButton.Visibility = Android.Views.ViewStates.Visible;

			await Task.WhenAll(Element.ScaleTo(0, _animationTime),
							   Element.FadeTo(0, _animationTime));

			// After the animation the button becomes Invisible rather than Gone, so it keeps its
			// layout space until FabShow makes it Visible again.
			_floatingActionButton.Visibility = Android.Views.ViewStates.Invisible;
		}
	}
}
