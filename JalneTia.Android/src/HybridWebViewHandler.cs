/*
 * Adds to the WebView a Java object that page JavaScript can call; the object parses JSON messages
 * and forwards them to the HybridWebView control through an event.
 */
using Android.Webkit;
using JavaScriptInterface = Android.Webkit.JavascriptInterfaceAttribute;
using ExportAttribute = Java.Interop.ExportAttribute;
using Microsoft.Maui.Handlers;
using Newtonsoft.Json;
using JalneTia.Common.Pages.Common.Controls.HybridWebView;

namespace JalneTia;

public class HybridWebViewHandler : WebViewHandler
{
    private HybridJSInterface _javascriptInterface;

    protected override object CreatePlatformView()
    {
        var webView = (global::Android.Webkit.WebView)base.CreatePlatformView();

        _javascriptInterface = new HybridJSInterface();
        // Pages reach this object as window.HybridJSInterface and call OnJSMethod with a JSON
        // string.
        webView.AddJavascriptInterface(_javascriptInterface, "HybridJSInterface");

        return webView;
    }

    protected override void ConnectHandler(object platformView)
    {
        // CreatePlatformView runs before ConnectHandler, so the interface object already exists
        // here.
        _javascriptInterface.OnJSMethodTriggered += HandleJSCommand;
        base.ConnectHandler(platformView);
    }
    
    protected override void DisconnectHandler(object platformView)
    {
        _javascriptInterface.OnJSMethodTriggered -= HandleJSCommand;
        base.DisconnectHandler(platformView);
    }

    void HandleJSCommand(object? sender, JSMethodInfo info)
    {
        (VirtualView as Common.Pages.Common.Controls.HybridWebView.HybridWebView)?.OnJSCommandReceived(info);
    }
}

public class HybridJSInterface : Java.Lang.Object
{
    public event EventHandler<JSMethodInfo>? OnJSMethodTriggered;

    /// <summary>
    /// JavascriptInterface makes the method callable from script, and Export generates the Java
    /// method. Android calls it on a WebView background thread, not on the UI thread.
    /// </summary>
    [JavaScriptInterface]
    [Export]
    public void OnJSMethod(string jsInfo)
    {
        // Collapses each run of four double quotes into two before the JSON is parsed.
        jsInfo = jsInfo.Replace("\"\"\"\"", "\"\"");

        var json = JsonConvert.DeserializeObject<JSMethodInfo>(jsInfo);

        OnJSMethodTriggered?.Invoke(this, json);
    }
}
