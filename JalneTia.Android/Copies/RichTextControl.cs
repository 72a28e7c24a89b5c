/*
 * Hosts a rich-text editor page, loaded from app assets, inside an Android WebView and bridges it
 * to C#. C# drives the editor by evaluating the page's JavaScript functions. The page calls back
 * through a registered JavaScript interface, whose events update the cached text and are re-raised
 * as this control's events. Each finished page load re-sends the cached text and, when a feature
 * toggle is on, default font settings. Select All in the selection menu first scrolls the view to
 * the top and waits for the scroll or a timeout before the original menu action runs.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;

namespace JalneTia
{
	public class RichTextControl : WebView
	{
		/// <summary>
		/// These carry strings already unescaped and quote-trimmed by RichTextEditorJsInterface.
		/// </summary>
		public event EventHandler<string> ToolbarHasChanged;
		public event EventHandler<string> ContentHasChanged;
		public event EventHandler<string> ReceivedEditorContent;

		/// <summary>
		/// Completed by OnScrollChange when the view reaches the top, and awaited with a timeout by
		/// ScrollToTopWithCallback.
		/// </summary>
		TaskCompletionSource<bool> _scrollCompletionSource;

		public bool IsEnabled { get; set; }

		string _text;
		/// <summary>
		/// Setting Text caches the value and pushes it to the editor at once; if the page hasn't
		/// loaded yet, the cached value is sent again when loading finishes.
		/// </summary>
		public string Text
		{
			get => _text;
			set
			{
				_text = value;
				SetHtml(_text);
			}
		}

		public RichTextControl(Context context, bool isEnabled) : base(context)
		{
			Initialize(isEnabled);
		}

		public RichTextControl(Context context, bool isEnabled, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(isEnabled);
		}

		/// <summary>
		/// The JNI constructor has no enabled flag, so Initialize's default loads the editable
		/// page.
		/// </summary>
		protected RichTextControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public RichTextControl(Context context, bool isEnabled, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize(isEnabled);
		}

		void Initialize(bool isEnabled = true)
		{
			Settings.JavaScriptEnabled = true;
			Settings.DomStorageEnabled = true;
			// the javascript needs access to http resources so we need to set the chrome settings
			SetWebChromeClient(new WebChromeClient());

			var webViewClient = new JavaScriptWebViewClient();
			// Runs after every finished page load, re-sending the cached text because a freshly
			// loaded page starts empty.
			webViewClient.PageFinishedLoading += (sender, args) =>
				{
					// Blank or whitespace-only text isn't sent, so the editor stays as loaded.
					if (!string.IsNullOrWhiteSpace(_text))
					{
						SetHtml(_text);
					}

					if (FeatureToggleHelper.IsFeatureEnabled(Feature.Editor_DefaultFont))
					{
						// prepend the font-family to all the items on the page
						SetFontName("Tahoma, Helvetica, Arial, sans-serif");
						SetFontSize(17);
						SetDefaultAttribute("style", "font-size:13pt;font-family:Tahoma, Helvetica, Arial, sans-serif;");
					}
					RequestLayout();
				};

			SetWebViewClient(webViewClient);

			var jsEditor = new RichTextEditorJsInterface();
			// Edits made in the page update the cache directly instead of through Text, so they
			// aren't echoed back into the editor.
			jsEditor.ContentHasChanged += (sender, s) =>
			{
				_text = s;
				ContentHasChanged?.Invoke(this, s);
			};
			// A requested content dump also counts as a content change, so ContentHasChanged
			// listeners see it; ReceivedEditorContent is the event GetEditorContent waits for.
			jsEditor.ReceivedEditorContent += (sender, s) =>
			{
				_text = s;
				ContentHasChanged?.Invoke(this, s);
				ReceivedEditorContent?.Invoke(this, s);
			};
			jsEditor.ToolbarStateChanged += (sender, s) =>
			{
				this.ToolbarHasChanged?.Invoke(this, s);
			};

			// The page's scripts call into C# through a global object of this name.
			this.AddJavascriptInterface(jsEditor, "RichTextEditorJsInterface");

			// load the HTML file in assets (including the js files)
			string content;
			var assets = MainActivity.Instance.Assets;
			// The flag picks index.html for an editable editor or disabled.html otherwise, both
			// from the tinymce asset folder.
			using (StreamReader sr = new StreamReader(assets.Open("tinymce/" + (isEnabled ? "index" : "disabled") + ".html")))
			{
				content = sr.ReadToEnd();
			}

			// The base URL points into the asset folder, so relative script and style references
			// in the page resolve to the bundled files.
			LoadDataWithBaseURL("file:///android_asset/tinymce/.", content, "text/html", "UTF-8", null);
		}

		void SetHtml(string html)
		{
			// The HTML is embedded in a JavaScript template literal. Backslashes are doubled first
			// so the escapes added next aren't doubled again; then backticks and ${ are escaped.
			// For example, a`b becomes a\`b and can't end the literal early. Null is sent as an
			// empty string.
			var escapedHtml = (html ?? string.Empty).Replace("\\", "\\\\").Replace("`", "\\`").Replace("${", "\\${");
			EvaluateJavascript("setEditorContent(`" + escapedHtml + "`)", new JavaScriptResult());
		}

		/// <summary>
		/// Asks the page for its content and awaits the reply that arrives through the JS
		/// interface. The result also replaces Text, which pushes it back into the editor, and the
		/// busy indicator is shown while waiting.
		/// </summary>
		public async Task<string> GetEditorContent()
		{
			var tcs = new TaskCompletionSource<string>();

			ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();
			ReceivedEditorContent += (sender, s) =>
			{
				tcs.TrySetResult(s);
			};

			EvaluateJavascript("getEditorContent()", new JavaScriptResult());

			var contentString = await tcs.Task;

			Text = contentString;

			ServiceManager.Current.UserInterfaceService.HideBusyIndicator();

			return contentString;
		}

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

		public void SetFontSize(int currentFontSize)
		{
			// The size is sent in pixels, for example 17 becomes FontSize('17px').
			EvaluateJavascript($"FontSize('{currentFontSize}px')", new JavaScriptResult());
		}

		public void SetFontName(string fontName)
		{
			EvaluateJavascript("FontName('" + fontName + "')", new JavaScriptResult());
		}

		public void SetDefaultAttribute(string attribute, string value)
		{
			EvaluateJavascript("DefaultAttribute('" + attribute + "', '" + value + "')", new JavaScriptResult());
		}

		public void SetFontColor(Color fontColor)
		{
			var r = fontColor.R;
			var g = fontColor.G;
			var b = fontColor.B;
			// Only the red, green and blue channels are sent, and alpha is dropped, for example
			// FontColor('rgb(255,0,0)').
			EvaluateJavascript($"FontColor('rgb({r},{g},{b})')", new JavaScriptResult());
		}

		/// <summary>
		/// Both overloads wrap the system callback so Select All can be intercepted; without a
		/// parent the mode can't be started, so null is returned.
		/// </summary>
		public override ActionMode StartActionMode(ActionMode.ICallback callback)
		{
			if (Parent == null)
			{
				return null;
			}

			var callbackWrapper = new CustomActionModeCallback(this, callback);
			return Parent.StartActionModeForChild(this, callbackWrapper);
		}

		public override ActionMode StartActionMode(ActionMode.ICallback callback, ActionModeType type)
		{
			if (Parent == null)
			{
				return null;
			}

			var callbackWrapper = new CustomActionModeCallback(this, callback);
			return Parent.StartActionModeForChild(this, callbackWrapper, type);
		}

		/// <summary>
		/// Runs the callback at once when already at the top. Otherwise it scrolls to 0,0 and runs
		/// the callback when the view reports ScrollY 0 or after 500 ms, whichever comes first.
		/// </summary>
		async void ScrollToTopWithCallback(Action callback)
		{
			if (ScrollY == 0)
			{
				callback();
			}
			else
			{
				ScrollChange += OnScrollChange;

				_scrollCompletionSource = new TaskCompletionSource<bool>();
				ScrollTo(0, 0);
				// add a timeout
				await Task.WhenAny(Task.Delay(500), _scrollCompletionSource.Task);

				callback();
			}
		}

		/// <summary>
		/// Unsubscribes itself once the top is reached, so later scrolling is no longer tracked.
		/// </summary>
		void OnScrollChange(object o, ScrollChangeEventArgs args)
		{
			if (args.ScrollY == 0)
			{
				_scrollCompletionSource.TrySetResult(true);

				ScrollChange -= OnScrollChange;
			}
		}

		#region private classes
		/// <summary>
		/// Captures the string result of an evaluated script in a task; a null result throws in
		/// ToString and ends up as the task's exception.
		/// </summary>
		class JavaScriptResult : Java.Lang.Object, IValueCallback
		{
			readonly TaskCompletionSource<string> _taskResult = new TaskCompletionSource<string>();

			public void OnReceiveValue(Java.Lang.Object result)
			{
				try
				{
					_taskResult.SetResult(result.ToString());
				}
				catch (Exception e)
				{
					_taskResult.SetException(e);
				}
			}

			public Task<string> GetResultAsync()
			{
				return _taskResult.Task;
			}
		}

		// need to know when the page has loaded to inject settings
		class JavaScriptWebViewClient : WebViewClient
		{
			public event EventHandler PageFinishedLoading;

			public override void OnPageFinished(WebView view, string url)
			{
				base.OnPageFinished(view, url);

				PageFinishedLoading?.Invoke(this, null);
			}
		}

		/// <summary>
		/// Forwards every action-mode call to the wrapped callback, except Select All, which is
		/// delayed until the view is scrolled to the top.
		/// </summary>
		class CustomActionModeCallback : Java.Lang.Object, ActionMode.ICallback
		{
			ActionMode.ICallback _baseCallback;
			RichTextControl _parent;

			public CustomActionModeCallback(RichTextControl parent, ActionMode.ICallback callback)
			{
				_parent = parent;
				_baseCallback = callback;
			}

			public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
			{
				// The title is compared in lower case, so Select All in any letter case is
				// intercepted. True is returned at once, while the base action runs later after
				// the scroll.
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
		#endregion
	}
}
