/*
 * Extends the Forms web view renderer so the native WebView may load file URLs; the setting is
 * applied only when the control and its settings exist and a new element is being attached.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace JalneTia
{
	/// <summary>
	/// Add AllowFileAccess to WebViewRenderer
	/// </summary>
	public class CustomWebViewRenderer : WebViewRenderer
	{
		public CustomWebViewRenderer(Context context)
		: base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
		{
			base.OnElementChanged(e);

			if (Control?.Settings != null && e.NewElement != null)
			{
				Control.Settings.AllowFileAccess = true;
			}
		}
	}
}
