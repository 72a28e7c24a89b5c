/*
 * Displays a document in a full-size WebView under a toolbar with a back button. An options button
 * is added only when the view model offers email, print or custom actions. Content setup asks the
 * view model to open the document. Its DocumentOpened event then makes the view load either the
 * web address directly or a content URI built for a local file. The event handler is attached
 * during Initialize and detached in Dispose.
 */
using System;
using System.Linq;
using AndroidX.Core.Content;
using Java.IO;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Debug = System.Diagnostics.Debug;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using JalneTia;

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
            // The handler is attached before base initialization, so a DocumentOpened raised
            // during that setup still reaches it.
            ViewModel.DocumentOpened += LoadDocument;
            base.Initialize(toolBar, contentHolder);
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // left
            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.CloseView(TransitionAnimation.Slide));
            toolBar.LeftView = backButton;

            // right
            if (ViewModel.OnEmailDocument != null
                || ViewModel.OnPrintDocument != null
                || this.ViewModel.CustomActions.Any())
            {
                var settingsButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions());
                toolBar.RightView = settingsButton;
            }
        }
        
        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _webView = new WebView(Context);
            _webView.SetBackgroundColor(ColorHelper.Paper);
            _webView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);
            contentHolder.SetContentView(_webView);

            _webView.Settings.JavaScriptEnabled = true;
            
            // This is called only after the WebView exists, because the DocumentOpened handler it
            // triggers loads into that WebView.
            ViewModel.OpenDocument();
        }

        protected override void Dispose(bool disposing)
        {
            // Detaching stops the view model from calling into this view after it has been
            // disposed.
            ViewModel.DocumentOpened -= LoadDocument;
            base.Dispose(disposing);
        }

        private void LoadDocument(object sender, EventArgs e)
        {
            if (ViewModel.IsWebPath)
            {
                _webView.LoadUrl(ViewModel.DocumentPath);
                return;
            }

            var path = GetFilePath();
            if (path == null)
            {
                return;
            }
            
            _webView.LoadUrl(path.ToString());
        }
        
        /// <summary>
        /// Creates the helper once and reuses it. It resolves the document path to a file and turns
        /// that file into a content URI through FileProvider, whose authority must match the one
        /// the app declares. Any failure is passed to ExceptionHelper and null is returned, so
        /// LoadDocument loads nothing.
        /// </summary>
        private Android.Net.Uri GetFilePath()
        {
            if (_appHelper == null)
            {
                _appHelper = new DefaultAppHelper(MainActivity);
            }

            var documentPath = ViewModel.DocumentPath;
            Android.Net.Uri path = null;

            try
            {
                var file = new Java.IO.File(_appHelper.GetFilePathN(documentPath));
                path = FileProvider.GetUriForFile(Context, "com.mellatrahq.jalnetia.files", file);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }

            return path;
        }
    }
}
