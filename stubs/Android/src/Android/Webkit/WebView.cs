// Stands in for Android.Webkit (Mono.Android): a WebView keeps its URL, loaded data, settings, clients and JavaScript interfaces and tells its client a page started and finished; no page is rendered and no script runs (EvaluateJavascript answers "null").
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Color = Android.Graphics.Color;

namespace Android.Webkit
{
    public class WebView : Android.Widget.AbsoluteLayout
    {
        readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        readonly List<string> _history = new List<string>();
        WebViewClient _client;
        WebChromeClient _chrome;

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        /// <summary>
        /// The first URL ever loaded, until ClearHistory drops it. Android gives the original URL
        /// of the current page, before redirects.
        /// </summary>
        public string OriginalUrl => _history.FirstOrDefault();
        /// <summary>
        /// Never set, so it stays null, while Android reports the loaded page's title.
        /// </summary>
        public string Title { get; private set; }
        public int Progress { get; private set; }
        /// <summary>The HTML last given by LoadData/LoadDataWithBaseURL.</summary>
        public string LoadedData { get; private set; }
        /// <summary>Scripts given to EvaluateJavascript, in order.</summary>
        public List<string> EvaluatedScripts { get; } = new List<string>();
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => _interfaces;
        public WebViewClient WebViewClient => _client;
        public WebChromeClient WebChromeClient => _chrome;
        public bool CanGoBack() => _history.Count > 1;
        public bool CanGoForward() => false;

        public static void SetWebContentsDebuggingEnabled(bool enabled) { }

        public void SetWebViewClient(WebViewClient client) => _client = client;
        public void SetWebChromeClient(WebChromeClient client) => _chrome = client;
        public void AddJavascriptInterface(Java.Lang.Object @object, string name) => _interfaces[name] = @object;
        public void RemoveJavascriptInterface(string name) => _interfaces.Remove(name);

        public void LoadUrl(string url) => Load(url, null);
        /// <summary>
        /// The headers are dropped, as is PostUrl's body.
        /// </summary>
        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => Load(url, null);
        public void LoadData(string data, string mimeType, string encoding) => Load("data:" + mimeType + "," + data, data);
        /// <summary>
        /// historyUrl, mimeType and encoding are ignored, and the base URL becomes both Url and the
        /// history entry.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Load(baseUrl ?? "about:blank", data);
        public void PostUrl(string url, byte[] postData) => Load(url, null);

        /// <summary>
        /// ShouldOverrideUrlLoading is never asked and OnReceivedTitle is never called. Each load,
        /// a reload included, adds a history entry.
        /// </summary>
        void Load(string url, string data)
        {
            Url = url;
            LoadedData = data;
            _history.Add(url);
            Progress = 0;
            Post(() =>
            {
                _client?.OnPageStarted(this, url, null);
                Progress = 100;
                _chrome?.OnProgressChanged(this, 100);
                _client?.OnPageFinished(this, url);
            });
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            EvaluatedScripts.Add(script);
            if (resultCallback != null)
                Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
        }

        /// <summary>
        /// Adds a second history entry for the same URL, so CanGoBack turns true after one load and
        /// a reload, while Android's reload adds none.
        /// </summary>
        public void Reload() { if (Url != null) Load(Url, LoadedData); }
        /// <summary>
        /// Only drops the last entry and sets Url. No page callbacks run, LoadedData keeps the last
        /// data and the dropped entry is lost, so CanGoForward stays false, while Android loads the
        /// previous page and keeps the forward entry.
        /// </summary>
        public void GoBack()
        {
            if (_history.Count < 2)
                return;
            _history.RemoveAt(_history.Count - 1);
            Url = _history[^1];
        }
        public void StopLoading() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearHistory() => _history.RemoveRange(0, System.Math.Max(0, _history.Count - 1));
        public void OnPause() { }
        public void OnResume() { }
        public void Destroy() { }
        public override void SetBackgroundColor(Color color) => base.SetBackgroundColor(color);
        /// <summary>
        /// Always unknown with no extra, wherever the touch was.
        /// </summary>
        public HitTestResult GetHitTestResult() => new HitTestResult();

        public class HitTestResult : Java.Lang.Object
        {
            public HitTestResultType Type => HitTestResultType.UnknownType;
            public string Extra => null;
        }
    }

    public enum HitTestResultType { UnknownType = 0, AnchorType = 1, ImageType = 5, SrcAnchorType = 7 }

    public enum CacheModes { Default = -1, NoCache = 2, CacheElseNetwork = 1, CacheOnly = 3 }

    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; } = true;
        public bool AllowContentAccess { get; set; } = true;
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public bool DatabaseEnabled { get; set; }
        public bool SupportMultipleWindows { get; private set; }
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        public MixedContentHandling MixedContentMode { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 15; Pixel 8) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Mobile Safari/537.36";
        public int TextZoom { get; set; } = 100;
        public string DefaultTextEncodingName { get; set; } = "UTF-8";
        public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;
        public void SetSupportZoom(bool support) { }
        public void SetRenderPriority(RenderPriority priority) { }
        public void SetGeolocationEnabled(bool flag) { }
    }

    public enum RenderPriority { Normal = 0, High = 1, Low = 2 }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request) => null;
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnReceivedTitle(WebView view, string title) { }
        public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) => false;
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public abstract class FileChooserParams : Java.Lang.Object
        {
            public abstract string[] GetAcceptTypes();
        }
    }

    public class ConsoleMessage : Java.Lang.Object
    {
        public ConsoleMessage(string message) { Text = message; }
        public string Text { get; }
        public string Message() => Text;
    }

    public interface IWebResourceRequest : IJavaObject, IDisposable
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
        bool HasGesture { get; }
        string Method { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    /// <summary>A request as a WebViewClient sees it (for a host or test feeding navigations).</summary>
    public class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url) { Url = Android.Net.Uri.Parse(url); }
        public Android.Net.Uri Url { get; }
        public bool IsForMainFrame { get; set; } = true;
        public bool HasGesture { get; set; } = true;
        public string Method { get; set; } = "GET";
        public IDictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string>();
    }

    public class WebResourceError : Java.Lang.Object
    {
        public WebResourceError(ClientError errorCode, string description) { ErrorCode = errorCode; Description = new Java.Lang.String(description); }
        public ClientError ErrorCode { get; }
        public Java.Lang.ICharSequence Description { get; }
        public string DescriptionFormatted => Description?.ToString();
    }

    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8, FileNotFound = -14 }

    public class WebResourceResponse : Java.Lang.Object
    {
        public WebResourceResponse(string mimeType, string encoding, Stream data) { MimeType = mimeType; Encoding = encoding; Data = data; }
        public string MimeType { get; }
        public string Encoding { get; }
        public Stream Data { get; }
        public int StatusCode { get; set; } = 200;
    }

    public interface IValueCallback : IJavaObject, IDisposable
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class CookieManager : Java.Lang.Object
    {
        static readonly CookieManager Single = new CookieManager();
        readonly Dictionary<string, List<string>> _cookies = new Dictionary<string, List<string>>();

        public static CookieManager Instance => Single;
        public void SetAcceptCookie(bool accept) { }
        /// <summary>
        /// Each call appends, keyed by the exact url string: setting "a=1" then "a=2" for one url
        /// gives "a=1; a=2", and another path on the same host sees none. Android replaces a cookie
        /// of the same name and matches by domain and path.
        /// </summary>
        public void SetCookie(string url, string value) { if (!_cookies.TryGetValue(url, out var l)) _cookies[url] = l = new List<string>(); l.Add(value); }
        public string GetCookie(string url) => _cookies.TryGetValue(url, out var l) ? string.Join("; ", l) : null;
        public void RemoveAllCookies(IValueCallback callback) { _cookies.Clear(); callback?.OnReceiveValue(new Java.Lang.Boolean(true)); }
        public void Flush() { }
    }

    /// <summary>File extension to MIME type and back, from a built-in table.</summary>
    public class MimeTypeMap : Java.Lang.Object
    {
        static readonly Dictionary<string, string> Types = new Dictionary<string, string>
        {
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif", ["webp"] = "image/webp", ["bmp"] = "image/bmp",
            ["heic"] = "image/heic", ["heif"] = "image/heif", ["pdf"] = "application/pdf", ["txt"] = "text/plain", ["html"] = "text/html", ["htm"] = "text/html",
            ["csv"] = "text/csv", ["xml"] = "text/xml", ["json"] = "application/json", ["zip"] = "application/zip", ["mp4"] = "video/mp4", ["3gp"] = "video/3gpp",
            ["mov"] = "video/quicktime", ["webm"] = "video/webm", ["mkv"] = "video/x-matroska", ["mp3"] = "audio/mpeg", ["m4a"] = "audio/mp4", ["wav"] = "audio/x-wav",
            ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint", ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation", ["rtf"] = "text/rtf",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public string GetMimeTypeFromExtension(string extension) => extension != null && Types.TryGetValue(extension.ToLowerInvariant(), out var t) ? t : null;
        public string GetExtensionFromMimeType(string mimeType) => Types.FirstOrDefault(kv => kv.Value == mimeType).Key;
        public bool HasExtension(string extension) => extension != null && Types.ContainsKey(extension.ToLowerInvariant());
        public bool HasMimeType(string mimeType) => Types.ContainsValue(mimeType);

        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return "";
            var end = url.IndexOfAny(new[] { '#', '?' });
            if (end >= 0)
                url = url.Substring(0, end);
            var name = url.Substring(url.LastIndexOf('/') + 1);
            var dot = name.LastIndexOf('.');
            return dot >= 0 && name.Substring(dot + 1).All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-') ? name.Substring(dot + 1) : "";
        }
    }
}
