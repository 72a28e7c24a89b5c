/*
 * Adjusts the native Android web view's settings whenever the renderer is bound to a MAUI WebView,
 * after the base renderer has done its own setup.
 */
using Android.Content;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia;

/// <summary>
/// Custom WebView renderer that disables multiple windows and allows file access
/// </summary>
public class CustomWebViewRenderer : WebViewRenderer
{
    public CustomWebViewRenderer(Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Microsoft.Maui.Controls.WebView> e)
    {
        base.OnElementChanged(e);
        // Skipped when the element is being detached (NewElement is null) or no native control or
        // settings exist yet.
        if (Control?.Settings != null && e.NewElement != null)
        {
            Control.Settings.SetSupportMultipleWindows(false);
            Control.Settings.AllowFileAccess = true;
        }
    }
}
