/*
 * Lets the user edit job service report theme settings in a pushed view, and returns the outcome
 * through an awaited task. Edit creates a TaskCompletionSource and pushes the view. Save, after
 * validation, or Cancel then calls DismissView, which completes the task with a saved flag and the
 * same settings instance, edited in place, and pops the view. The footer is edited in a separate
 * rich text view, and previews are downloaded from the PreviewJobServiceReport endpoint using the
 * current settings.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia
{
	public class DocumentThemeJobServiceReportViewModel : ViewModel, IDownloadPreview
	{
		private TaskCompletionSource<(bool saved, JobServiceReportThemeParameters themeSettings)> _tcs;
		private readonly Guid _documentFormatId;

		public JobServiceReportThemeParameters ThemeSettings { get; }
		public bool IsReadonly { get; }

		/// <summary>
		/// Built fresh on each read from JobServiceReportFooter as raw HTML, clipped to 100px with
		/// a white inset fade at the bottom.
		/// </summary>
		public HtmlWebViewSource Footer => new HtmlWebViewSource
		{
			Html = $@"
			<html>
              <header><meta name='viewport' content='width=device-width, initial-scale=1.0, maximum-scale=1.0, minimum-scale=1.0, user-scalable=no'></header>
              <style>
                div {{ position:relative; height: 100px; overflow: hidden; }}
                div:before {{
                    content:'';
                    position:absolute;
                    width:100%;
                    height:100%;
                    top:0;
                    left:0;
                    -webkit-box-shadow: inset 0px -150px 50px -100px #fff;
                    box-shadow: inset 0px -150px 50px -100px #fff;
                }}
              </style>
			  <body style='font-family:sans-serif;'>
			        <div>{ThemeSettings.JobServiceReportFooter}</div>
			  </body>
			</html>
		"
		};

		public ICommand SaveCommand { get; }
		public ICommand CancelCommand { get; }

		public DocumentThemeJobServiceReportViewModel(IWorkspace workspace, Guid? documentFormatId, JobServiceReportThemeParameters themeSettings, bool isReadonly = false) : base(workspace)
		{

			// Null becomes Guid.Empty and is sent as the format id in preview requests.
			_documentFormatId = documentFormatId ?? System.Guid.Empty;
			ThemeSettings = themeSettings ?? throw new ArgumentNullException(nameof(themeSettings));

			IsReadonly = isReadonly;

			SaveCommand = new Command(Save);
			CancelCommand = new Command(() => DismissView());
		}

		private void Save()
		{
			// On failed validation nothing is dismissed and Edit keeps waiting.
			if (!Validator.Validate(ThemeSettings)) return;

			DismissView(true);
		}

		public void DismissView(bool save = false)
		{
			// Null before Edit runs. TrySetResult ignores completions after the first.
			_tcs?.TrySetResult((save, ThemeSettings));

			PopViewFromWorkspace();
		}

		public async Task<(bool saved, JobServiceReportThemeParameters themeSettings)> Edit()
		{
			// Replaced per call, and the await ends only when DismissView completes it.
			_tcs = new TaskCompletionSource<(bool, JobServiceReportThemeParameters)>();

			PushViewOnToWorkspace();

			return await _tcs.Task;
		}

		public async void EditTerms()
		{
			var richTextEntry = new RichTextEntryViewModel
			{
				Workspace = Workspace,
				Text = ThemeSettings.JobServiceReportFooter,
				IsEnabled = !IsReadonly
			};

			richTextEntry.PushViewOnToWorkspace();

			// UpdateTerms removes this subscription once the editor finishes.
			richTextEntry.EditingEnded += UpdateTerms;
		}

		private void UpdateTerms(object sender, EventArgs e)
		{
			// Writes the edited text back and raises Footer so the web view reloads.
			if (!(sender is RichTextEntryViewModel model)) return;

			model.EditingEnded -= UpdateTerms;
			ThemeSettings.JobServiceReportFooter = model.Text;
			RaisePropertyChanged(nameof(Footer));
		}

		public async void ShowPreview()
		{
			// This view model is given as the IDownloadPreview. Email and print actions are
			// disabled and the file is deleted on close.
			var preview = new DocumentPreviewViewModel(CurrentWorkspace, ThemeSettings.JobServiceReportTitle, this)
			{
				DeleteDocumentOnClose = true,
				OnEmailDocument = null,
				OnPrintDocument = null
			};

			preview.PushViewOnToWorkspace();

			preview.OpenDocument();
		}

		public Task<bool> DownloadDocumentToPath(string path)
		{
			return DownloadFile(path);
		}

		public Task<bool> DownloadImageToPath(string path)
		{
			return DownloadFile(path);
		}

		private async Task<bool> DownloadFile(string filePath)
		{
			// Removes any earlier file at the path first.
			if (System.IO.File.Exists(filePath))
			{
				System.IO.File.Delete(filePath);
			}

			// Sends the unsaved settings with the format id. The last argument turns off caching
			// while disconnected, as named in the invoice view model's call.
			var payload = new PreviewThemePayload<Guid, JobServiceReportThemeParameters>(_documentFormatId, ThemeSettings);

			return await AttachmentHelper.DownloadFileWithPayload($"{AppSettings.ServerUri}api/DocumentPreview/PreviewJobServiceReport", filePath, payload, null, false);
		}
	}
}
