/*
 * Receives calls from the editor page's JavaScript and re-raises each one as a C# event. Every
 * string argument is unescaped with Regex.Unescape and stripped of surrounding double quotes. For
 * example, "<p>a\"b</p>" becomes <p>a"b</p>.
 */
using System;
using System.Text.RegularExpressions;
using Android.Webkit;
using Java.Interop;

namespace JalneTia
{
	public class RichTextEditorJsInterface : Java.Lang.Object
	{
		public event EventHandler<string> ContentHasChanged;
		public event EventHandler<string> ReceivedEditorContent;
		public event EventHandler<string> ToolbarStateChanged;

		[Export]
		[JavascriptInterface]
		public void OnContentHasChanged(string newContent)
		{
			ContentHasChanged?.Invoke(this, Regex.Unescape(newContent).Trim('"'));
		}

		[Export]
		[JavascriptInterface]
		public void GetEditorContent(string editorContent)
		{
			ReceivedEditorContent?.Invoke(this, Regex.Unescape(editorContent).Trim('"'));
		}

		[Export]
		[JavascriptInterface]
		public void OnToolbarStateChanged(string toolbarState)
		{
			ToolbarStateChanged?.Invoke(this, Regex.Unescape(toolbarState).Trim('"'));
		}
	}
}
