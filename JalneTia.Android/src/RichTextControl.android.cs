/*
 * Hosts an HTML editor page, loaded from the app's tinymce asset folder, inside a WebView and
 * drives it in both directions. C# calls page functions through EvaluateJavascript, embedding HTML
 * in backtick template literals. The page calls back through the exported
 * RichTextEditorJsInterface methods, whose events the control re-raises. Those callbacks also
 * update _text, the cached HTML that is pushed back into the editor after every page load. The
 * async getters send a request script, then wait on a TaskCompletionSource until the matching
 * interface callback delivers the answer.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Java.Interop;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SkiaSharp;

namespace JalneTia
{
    public class RichTextControl : WebView
    {
        public event EventHandler<string> ToolbarHasChanged;
        public event EventHandler<string> ContentHasChanged;
        public event EventHandler<string> ReceivedEditorContent;
        public event EventHandler<string> ReceivedSelectedContent;

        /// <summary>
        /// Last known editor HTML. It is written by the setters and by the content callbacks from
        /// the page, and it is reapplied each time the page finishes loading.
        /// </summary>
        private string _text;
        /// <summary>
        /// Completed by OnScrollChange once the view reaches the top. It is recreated on each
        /// scroll request that has to move.
        /// </summary>
        private TaskCompletionSource<bool> _scrollCompletionSource;

        public bool IsEnabled { get; set; }

        /// <summary>
        /// If the editor page has not loaded yet, this call may reach nothing, but the
        /// page-finished handler pushes _text again, so the value still arrives.
        /// </summary>
        public void SetInitialText(string value)
        {
            _text = value;
            SetHtml(_text);
        }

        /// <summary>
        /// Unlike SetInitialText, this awaits the page's replaceAllContent evaluation before
        /// returning.
        /// </summary>
        public async Task ReplaceTextAsync(string value)
        {
            _text = value;
            await ReplaceHtml(_text);
        }

        public bool IsEmail { get; set; }
        public bool HtmlDocumentEnabled { get; set; }

        public RichTextControl(Context context, bool isEnabled) : base(context)
        {
            Initialize(isEnabled);
        }

        public RichTextControl(Context context, bool isEnabled, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(isEnabled);
        }

        /// <summary>
        /// This JNI constructor has no enabled flag, so Initialize uses its default of true and
        /// loads the editable page.
        /// </summary>
        protected RichTextControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public RichTextControl(Context context, bool isEnabled, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(isEnabled);
        }

        /// <summary>
        /// The JavaScript interface is added before the page is loaded, so the page's script can
        /// reach it as soon as it runs.
        /// </summary>
        void Initialize(bool isEnabled = true)
        {
            Settings.JavaScriptEnabled = true;
            Settings.DomStorageEnabled = true;

            SetWebChromeClient(new WebChromeClient());

            //Events
            var webViewClient = new JavaScriptWebViewClient();
            // Runs after every load. Empty or whitespace-only text is not pushed, which leaves the
            // page's own initial content in place.
            webViewClient.PageFinishedLoading += (sender, args) =>
            {
                if (!string.IsNullOrWhiteSpace(_text))
                {
                    SetHtml(_text);
                }

                // Default fonts are applied only to HTML documents that are not emails, for
                // example font size 11 and the Roboto fallback stack.
                if (HtmlDocumentEnabled && !IsEmail)
                {
                    SetFontName("Roboto, Helvetica, Arial, sans-serif");
                    SetFontSize(11);
                    SetDefaultAttribute("style", "font-size:11pt;font-family:Roboto, Helvetica, Arial, sans-serif;");
                }

                RequestLayout();
            };
            SetWebViewClient(webViewClient);

            //JsInterfaces
            var jsInterface = new RichTextEditorJsInterface();
            // Caching here means a later reload restores the user's edits, not the older value
            // that was set from C#.
            jsInterface.ContentHasChanged += (sender, s) =>
            {
                _text = s;
                ContentHasChanged?.Invoke(this, s);
            };

            // A full-content response also counts as a content change, so ContentHasChanged
            // subscribers see it as well.
            jsInterface.ReceivedEditorContent += (sender, s) =>
            {
                _text = s;
                ContentHasChanged?.Invoke(this, s);
                ReceivedEditorContent?.Invoke(this, s);
            };

            jsInterface.ToolbarStateChanged += (sender, s) =>
            {
                ToolbarHasChanged?.Invoke(this, s);
            };

            jsInterface.ReceivedSelectedContent += (sender, s) =>
            {
                ReceivedSelectedContent?.Invoke(this, s);
            };

            // The page's script reaches the exported methods under this global name.
            AddJavascriptInterface(jsInterface, "RichTextEditorJsInterface");

            // Load local editor
            string html;

            // An enabled control loads tinymce/index.html and a disabled one loads
            // tinymce/disabled.html. MainActivity.Instance must already be set.
            using (var streamReader = new System.IO.StreamReader(MainActivity.Instance.Assets.Open("tinymce/" + (isEnabled ? "index" : "disabled") + ".html")))
            {
                html = streamReader.ReadToEnd();
            }

            // The base URL inside the tinymce asset folder lets relative script and style
            // references in the page resolve there.
            LoadDataWithBaseURL("file:///android_asset/tinymce/.", html, "text/html", "UTF-8", null);
        }

        void SetHtml(string html)
        {
            // The HTML sits between backticks, so it is passed through EscapeHtmlForRichTextEditor
            // before it is embedded.
            EvaluateJavascript("setEditorContent(`" + html.EscapeHtmlForRichTextEditor() + "`)", new JavaScriptResult());
        }

        async Task ReplaceHtml(string html)
        {
            var callback = new JavaScriptResult();
            EvaluateJavascript("replaceAllContent(`" + html.EscapeHtmlForRichTextEditor() + "`)", callback);
            await callback.GetResultAsync();
        }

        /// <summary>
        /// Adapts the WebView's one-shot value callback to a Task. Each instance is used for a
        /// single evaluation.
        /// </summary>
        class JavaScriptResult : Java.Lang.Object, IValueCallback
        {
            readonly TaskCompletionSource<string> _taskResult = new TaskCompletionSource<string>();

            public void OnReceiveValue(Java.Lang.Object result)
            {
                try
                {
                    // A null result throws inside ToString, so the task faults instead of
                    // completing.
                    _taskResult.SetResult(result.ToString());
                }
                catch (Exception ex)
                {
                    _taskResult.SetException(ex);
                }
            }

            public Task<string> GetResultAsync()
            {
                return _taskResult.Task;
            }
        }

        class JavaScriptWebViewClient : WebViewClient
        {
            public event EventHandler PageFinishedLoading;
            public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
            {
                base.OnPageFinished(view, url);
                // Raised after the base handling, with null event arguments.
                PageFinishedLoading?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The return value of getEditorContent() is ignored. The content arrives only when the
        /// page calls GetEditorContent, which raises ReceivedEditorContent. The busy indicator is
        /// hidden only after that content has arrived and replaceAllContent has finished. The
        /// handler stays subscribed, and TrySetResult makes its later firings harmless.
        /// </summary>
        public async Task FinishEditingAsync()
        {
            var tsc = new TaskCompletionSource<string>();
            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();
            ReceivedEditorContent += (sender, s) =>
            {
                tsc.TrySetResult(s);
                return;
            };

            EvaluateJavascript("getEditorContent()", new JavaScriptResult());
            var content = await tsc.Task;
            await ReplaceTextAsync(content);
            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
        }

        /// <summary>
        /// Fix for the duplicate line on Android if a user back out of editing and comes in again.
        /// </summary>
        public void ClearContentAndHistory()
        {
            EvaluateJavascript("clearContentAndHistory()", new JavaScriptResult());
        }

        public void ToggleItalic()
        {
            EvaluateJavascript("Italic()", new JavaScriptResult());
        }

        public void ToggleBold()
        {
            EvaluateJavascript("Bold()", new JavaScriptResult());
        }

        public void Undo()
        {
            EvaluateJavascript("Undo()", new JavaScriptResult());
        }

        /// <summary>
        /// For example, 11 produces FontSize('11pt').
        /// </summary>
        public void SetFontSize(int currentFontSize)
        {
            EvaluateJavascript($"FontSize('{currentFontSize}pt')", new JavaScriptResult());
        }

        public void SetFontName(string fontName)
        {
            EvaluateJavascript("FontName('" + fontName + "')", new JavaScriptResult());
        }

        public void SetDefaultAttribute(string attribute, string value)
        {
            // The value is placed between single quotes as given. For example, the Initialize call
            // becomes DefaultAttribute('style', 'font-size:11pt;...').
            EvaluateJavascript($"DefaultAttribute('{attribute}', '{value}')", new JavaScriptResult());
        }

        public void SetFontColor(Android.Graphics.Color fontColor)
        {
            var red = fontColor.R;
            var green = fontColor.G;
            var blue = fontColor.B;
            // Alpha is dropped. For example, R=255, G=0, B=0 produces FontColor('rgb(255,0,0)').
            EvaluateJavascript($"FontColor('rgb({red},{green},{blue})')", new JavaScriptResult());
        }

        /// <summary>
        /// Gets the content of the editor in HTML.
        /// </summary>
        /// <returns>The editor getallcontentasync.</returns>
        public async Task<string> GetAllContentAsync()
        {
            // Uses the same request-and-wait pattern as FinishEditingAsync. The delivered content
            // also updates _text and raises ContentHasChanged.
            var tcs = new TaskCompletionSource<string>();
            ReceivedEditorContent += (o, s) =>
            {
                tcs.TrySetResult(s);
            };

            EvaluateJavascript("getEditorContent()", new JavaScriptResult());
            return await tcs.Task;
        }


        /// <summary>
        /// Gets the selected content of the editor in HTML.
        /// </summary>
        /// <returns>The selected content.</returns>
        public async Task<string> GetSelectedContentAsync()
        {
            // The answer arrives when the page calls the exported GetSelectedContent method.
            var tcs = new TaskCompletionSource<string>();

            ReceivedSelectedContent += (o, s) =>
            {
                tcs.TrySetResult(s);
            };

            EvaluateJavascript("getSelectedContent()", new JavaScriptResult());
            return await tcs.Task;
        }


        /// <summary>
        /// Replaces selected editor content to the provided HTML.
        /// </summary>
        public async Task ReplaceSelectedContentAsync(string html)
        {
            var callback = new JavaScriptResult();
            EvaluateJavascript("replaceSelectedContent(`" + html.EscapeHtmlForRichTextEditor() + "`)", callback);
            await callback.GetResultAsync();
        }


        /// <summary>
        /// Wraps the system callback so that "select all" can be intercepted. With no parent, no
        /// action mode is started and null is returned.
        /// </summary>
        public override ActionMode StartActionMode(ActionMode.ICallback callback)
        {
            if (Parent == null)
            {
                return null;
            }

            var customCallback = new CustomActionModeCallback(this, callback);
            return Parent.StartActionModeForChild(this, customCallback);
        }

        public override ActionMode StartActionMode(ActionMode.ICallback callback, ActionModeType type)
        {
            if (Parent == null)
            {
                return null;
            }

            var customCallback = new CustomActionModeCallback(this, callback);
            return Parent.StartActionModeForChild(this, customCallback, type);
        }

        /// <summary>
        /// Already at the top, the callback runs at once. Otherwise it scrolls by -ScrollY and
        /// waits until a scroll change reports 0. For example, ScrollY 340 becomes ScrollBy(0,
        /// -340). Because the method is async void, callers continue without waiting.
        /// </summary>
        private async void ScrollToTopWithCallback(Action callback)
        {
            if (ScrollY == 0)
            {
                callback();
                return;
            }

            _scrollCompletionSource = new TaskCompletionSource<bool>();
            ScrollChange += OnScrollChange;
            ScrollBy(0, -ScrollY);
            await _scrollCompletionSource.Task;
            callback();
        }

        /// <summary>
        /// Unsubscribes itself on reaching the top, so later scrolls do not touch the completed
        /// source.
        /// </summary>
        private void OnScrollChange(object o, ScrollChangeEventArgs args)
        {
            if (args.ScrollY == 0)
            {
                _scrollCompletionSource.TrySetResult(true);
                ScrollChange -= OnScrollChange;
            }
        }

        private class CustomActionModeCallback : Java.Lang.Object, ActionMode.ICallback
        {
            private ActionMode.ICallback _baseCallback;
            private RichTextControl _parent;
            public CustomActionModeCallback(RichTextControl parent, ActionMode.ICallback callback)
            {
                _parent = parent;
                _baseCallback = callback;
            }

            /// <summary>
            /// The title is compared in lower case against "select all". True is returned at once,
            /// and the wrapped callback handles the click later, after the scroll has finished. All
            /// other items pass straight through.
            /// </summary>
            public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
            {
                if (item.TitleFormatted.ToString().ToLower() == "select all")
                {
                    _parent.ScrollToTopWithCallback(() =>
                    {
                        _baseCallback.OnActionItemClicked(mode, item);
                    });
                    return true;
                }
                else
                {
                    return _baseCallback.OnActionItemClicked(mode, item);
                }
            }

            /// <summary>
            /// The remaining callbacks forward to the wrapped callback unchanged.
            /// </summary>
            public bool OnCreateActionMode(ActionMode mode, IMenu menu)
            {
                return _baseCallback.OnCreateActionMode(mode, menu);
            }

            public void OnDestroyActionMode(ActionMode mode)
            {
                _baseCallback.OnDestroyActionMode(mode);
            }

            public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
            {
                return _baseCallback.OnPrepareActionMode(mode, menu);
            }
        }
    }

    /// <summary>
    /// Each exported method runs Regex.Unescape, then trims all leading and trailing double quotes,
    /// before raising its event. For example, the text "&lt;p&gt;a\nb&lt;/p&gt;" in quotes becomes
    /// &lt;p&gt;a, a real newline, b&lt;/p&gt;. Android calls these methods on a WebView background
    /// thread, so the handlers run there.
    /// </summary>
    public class RichTextEditorJsInterface : Java.Lang.Object
    {
        public event EventHandler<string> ContentHasChanged;
        public event EventHandler<string> ReceivedEditorContent;
        public event EventHandler<string> ToolbarStateChanged;
        public event EventHandler<string> ReceivedSelectedContent;

        [Export]
        [JavascriptInterface]
        public void OnContentHasChanged(string newContent)
        {
            ContentHasChanged?.Invoke(this, System.Text.RegularExpressions.Regex.Unescape(newContent).Trim('"'));
        }

        [Export]
        [JavascriptInterface]
        public void GetEditorContent(string editorContent)
        {
            ReceivedEditorContent?.Invoke(this, System.Text.RegularExpressions.Regex.Unescape(editorContent).Trim('"'));
        }

        [Export]
        [JavascriptInterface]
        public void OnToolbarStateChanged(string toolbarState)
        {

            ToolbarStateChanged?.Invoke(this, System.Text.RegularExpressions.Regex.Unescape(toolbarState).Trim('"'));
        }

        [Export]
        [JavascriptInterface]
        public void GetSelectedContent(string toolbarState)
        {
            // Despite its name, this argument is the selection HTML that GetSelectedContentAsync
            // returns.
            ReceivedSelectedContent?.Invoke(this, System.Text.RegularExpressions.Regex.Unescape(toolbarState).Trim('"'));
        }
    }
}
