/*
 * Relays strings posted by web page scripts into a .NET event that subscribers handle.
 */
using Android.Content;
using Android.Webkit;
using Java.Interop;

namespace JalneTia.Framework.Controls.InAppBrowser;

public class JsInterface : Java.Lang.Object
{
    public EventHandler<string>? OnJsMessageReceived;
    private readonly Context? _context;

    public JsInterface(Context context)
    {
        _context = context;
    }

    /// <summary>
    /// Export and JavascriptInterface make this method callable from page scripts.
    /// </summary>
    [Export, JavascriptInterface]
    public void PostMessage(string data)
    {
        OnJsMessageReceived?.Invoke(this, data);
    }
}
