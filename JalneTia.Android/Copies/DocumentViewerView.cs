/*
 * Displays a document in a full-screen WebView and offers a back button, plus an options button
 * when the view model has any email, print or custom action. The view subscribes to the view
 * model's DocumentOpened event, then asks the view model to open the document, and loads the
 * document when the event fires. Web paths are loaded as given. Local files are first turned into
 * a Uri suited to the running Android version. The subscription is removed on dispose.
 */
using System;

using Android.App;
using Android.Views;
using Android.Webkit;
using AndroidX.Core.Content;
using Android.Content;
using Android.OS;
using Java.IO;
using Android.Net;
using System.Linq;
using Uri = Android.Net.Uri;

namespace JalneTia
{
	public class DocumentViewerView : ToolBarContentView<DocumentViewerViewModel>
	{
		private WebView _webView;
		private DefaultAppHelper _appHelper;

		public DocumentViewerView(MainActivity mainActivity, DocumentViewerViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void Initialize(ToolBar toolBar, ContentHolder contentHolder)
		{
			// The handler is attached before base initialization runs, so a DocumentOpened raised
			// during that step still reaches LoadDocument.
			ViewModel.DocumentOpened += LoadDocument;
			base.Initialize(toolBar, contentHolder);
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
			toolBar.LeftView = leftButton;

			// The options button appears only when at least one action exists: an email handler, a
			// print handler or one or more custom actions.
			if (ViewModel.OnEmailDocument != null || ViewModel.OnPrintDocument != null || ViewModel.CustomActions.Any())
			{
				ToolBarButton rightButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions());
				toolBar.RightView = rightButton;
			}
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			// Both layout values of -1 mean MATCH_PARENT, so the WebView fills the content holder.
			_webView = new WebView(Context)
			{
				LayoutParameters = new ViewGroup.LayoutParams(-1, -1)
			};
			contentHolder.SetContentView(_webView);

			_webView.Settings.JavaScriptEnabled = true;

			// The document is loaded later by LoadDocument when DocumentOpened fires, not by this
			// call directly.
			ViewModel.OpenDocument();
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribing keeps the view model from holding on to, and calling into, a disposed
			// view.
			ViewModel.DocumentOpened -= LoadDocument;

			base.Dispose(disposing);
		}

		private void LoadDocument(object sender, EventArgs e)
		{
			if (ViewModel.IsWebPath)
			{
				_webView.LoadUrl(ViewModel.DocumentPath);
			}
			else
			{
				Uri uri = GetFilePath();

				// A null Uri means the conversion failed; the failure has already been handled, so
				// nothing is loaded.
				if (uri == null)
					return;

				_webView.LoadUrl(uri.ToString());
			}
		}

		private Uri GetFilePath()
		{
			// The helper is created on first use and reused on later loads.
			if (_appHelper == null)
			{
				_appHelper = new DefaultAppHelper(MainActivity);
			}
			string filePath = ViewModel.DocumentPath;
			File file = new File(filePath);
			Uri uri = null;

			try
			{
				if ((int)Build.VERSION.SdkInt >= 24)
				{
					file = new File(_appHelper.GetFilePathN(filePath));
					// Create the content:// Uri
					uri = FileProvider.GetUriForFile(Context, "com.dravaro.jalnetia.files", file);
				}
				else
				{
					uri = Uri.FromFile(file);
				}
			}
			catch (Exception exception)
			{
				// Exceptions are passed to the shared handler and the method returns null instead
				// of throwing.
				ExceptionHelper.HandleException(exception);
			}

			return uri;
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData(null);

			base.OnShow();
		}
	}
}
