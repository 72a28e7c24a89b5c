/*
 * Shows a preview of a downloaded document in a web view and offers email, print, export and help
 * actions. The constructor derives three temp-directory paths from the cleaned title: a PDF file,
 * a PNG file and a web-view form of the PNG name. OpenDocument tries the PNG image first, falls
 * back to the PDF, and sets WebViewSource to whichever download worked. The Print and Export
 * actions fetch the PDF through the same downloader. Disposal deletes the temp PDF and PNG only
 * when DeleteDocumentOnClose is set.
 */
using System.IO;
using Microsoft.Maui.Controls;
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Mellatra.Core.Application.Files;

namespace JalneTia
{
    public class DocumentPreviewViewModel : ViewModel
    {
        private readonly string _pdfDocumentPath;
        private readonly string _pngImagePath;
        /// <summary>
        /// Used only inside the HTML img src. The download itself writes to _pngImagePath.
        /// </summary>
        private readonly string _pngWebPath;
        private readonly IDownloadPreview _downloadPreview;
        /// <summary>
        /// The {0} placeholder gets _pngWebPath, and the inline style stretches the image to the
        /// web view's width.
        /// </summary>
        private const string HtmlTemplate = "<img src='{0}' style='width:100%'>";

        private WebViewSource _webViewSource;
        private bool _isLoading;

        public bool DeleteDocumentOnClose { get; set; }

        public bool IsAndroid => DeviceInfo.ClientType == ClientType.Android;

        public string DocumentTitle { get; }

        public Action OnEmailDocument { get; set; }

        public Action OnPrintDocument { get; set; }

        public Action OnExportDocument { get; set; }

        public WebViewSource WebViewSource
        {
            get => _webViewSource;
            // Unlike the other properties, this setter raises PropertyChanged even when the same
            // source is assigned again.
            private set
            {
                _webViewSource = value;
                RaisePropertyChanged(nameof(WebViewSource));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public DocumentPreviewViewModel(IWorkspace workspace, string documentTitle, IDownloadPreview downloadPreview)
            : base(workspace)
        {
            // Both arguments are required; the title is needed because every temp path is built
            // from it.
            DocumentTitle = documentTitle ?? throw new ArgumentNullException(nameof(documentTitle));
            _downloadPreview = downloadPreview ?? throw new ArgumentNullException(nameof(downloadPreview));

            var tempDirectory = AppContext.Current.TempDirectory;
            var cleanFileTitle = FileHelper.CleanFileName(documentTitle);
            _pdfDocumentPath = Path.Combine(tempDirectory, cleanFileTitle + ".pdf");
            _pngImagePath = Path.Combine(tempDirectory, cleanFileTitle + ".png");
            // With title T, cleaned to C: the PDF goes to temp/C.pdf and the image to temp/C.png,
            // while the HTML refers to the image under the PrepareFileNameForWebView form of C.
            _pngWebPath = Path.Combine(tempDirectory, cleanFileTitle.PrepareFileNameForWebView() + ".png");
        }

        public void ShowOptions()
        {
            var actionSheetItems = new ActionSheetItems(Workspace);

            // Email appears only when a handler has been supplied. Print, Export and Help are
            // always offered.
            if (OnEmailDocument != null)
            {
                actionSheetItems.Add(AppStrings.Email, OnEmailDocument, ActionSheetButtonType.Other);
            }

            actionSheetItems.Add(AppStrings.Print, async () =>
            {
                // Print always downloads the PDF again, even if the file already exists. Export
                // reuses an existing file.
                var result = await _downloadPreview.DownloadDocumentToPath(_pdfDocumentPath);
                InvokeOnMainThread(HideBusyIndicator);
                if (!result)
                {
                    return;
                }

                // On Android the PDF opens in the document viewer, and OnPrintDocument runs from
                // the viewer's callback. Elsewhere the print dialog is shown, and OnPrintDocument
                // runs only when the dialog reports true.
                if (IsAndroid)
                {
                    ServiceManager.DocumentViewerService.PresentDocumentViewerPreview(_pdfDocumentPath, true,
                        () => { OnPrintDocument?.Invoke(); });
                }
                else
                {
                    ServiceManager.PrintService.ShowPrintDialog(DocumentTitle, _pdfDocumentPath,
                        printResult =>
                        {
                            if (printResult)
                            {
                                OnPrintDocument?.Invoke();
                            }
                        });
                }
            }, ActionSheetButtonType.Other);

            actionSheetItems.Add(AppStrings.Export, async () =>
            {
                var fileExists = File.Exists(_pdfDocumentPath);
                if (!fileExists)
                {
                    fileExists = await _downloadPreview.DownloadDocumentToPath(_pdfDocumentPath);
                }

                // The busy indicator is hidden on the main thread before sharing, whether or not
                // the file was obtained.
                InvokeOnMainThread(HideBusyIndicator);
                if (fileExists)
                {
                    await Share.RequestAsync(new ShareFileRequest(new ShareFile(_pdfDocumentPath)));
                }

                // Runs even when no file was available and nothing was shared.
                OnExportDocument?.Invoke();
            }, ActionSheetButtonType.Other);

            actionSheetItems.AddHelp(ScreenName);
            actionSheetItems.PresentActionSheet(null);
        }

        private void CloseDocument()
        {
            if (DeleteDocumentOnClose)
            {
                // Only the PDF and the PNG image path are removed; each is checked for existence
                // first, so a file that was never downloaded is skipped.
                if (!string.IsNullOrWhiteSpace(_pdfDocumentPath) && File.Exists(_pdfDocumentPath))
                {
                    File.Delete(_pdfDocumentPath);
                }

                if (!string.IsNullOrWhiteSpace(_pngImagePath) && File.Exists(_pngImagePath))
                {
                    File.Delete(_pngImagePath);
                }
            }
        }

        public async void OpenDocument(bool forcePng = true)
        {
            IsLoading = true;
            // PNG is tried when forcePng is set or the device is Android. If the image download
            // fails, the code falls back to downloading the PDF.
            var succeed = forcePng || IsAndroid;
            if (succeed)
            {
                succeed = await _downloadPreview.DownloadImageToPath(_pngImagePath);
            }

            if (succeed)
            {
                // The image is wrapped in HTML so it can be scaled to the view's width, not shown
                // at its native size.
                WebViewSource = new HtmlWebViewSource
                {
                    Html = string.Format(HtmlTemplate, _pngWebPath)
                };
            }
            else if (await _downloadPreview.DownloadDocumentToPath(_pdfDocumentPath))
            {
                WebViewSource = new UrlWebViewSource
                {
                    Url = _pdfDocumentPath
                };
            }

            // If both downloads fail, WebViewSource keeps its previous value, and loading and busy
            // state are still cleared.
            InvokeOnMainThread(HideBusyIndicator);

            IsLoading = false;
        }

        protected override void OnDispose()
        {
            CloseDocument();
        }
    }
}
