/*
 * Lets the user edit an invoice theme in a view pushed on the workspace, and hands the outcome
 * back through an awaited task. Edit creates a TaskCompletionSource, pushes the view and waits.
 * Save, after validation, or Cancel then calls DismissView, which completes that task with a saved
 * flag and the same ThemeSettings instance, edited in place, and pops the view. Printing the
 * description is shown as one pick list where 0 means hidden: the constructor folds the print flag
 * into the position and Save splits it back out. The footer is edited in a separate rich text
 * view, and a preview is fetched from the server using the current, unsaved settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
	public class DocumentThemeInvoicesViewModel : ViewModel, IDownloadPreview
	{
		private readonly IFeatureAccessService _featureAccessService;
		private TaskCompletionSource<(bool saved, InvoiceThemeParameters themeSettings)> _tcs;
		/// <summary>
		/// Position written back on Save when the user picks 0 (don't show), so the stored position
		/// stays a non-zero placement. It defaults to 1 when the incoming position is 0.
		/// </summary>
		private readonly int _initialDescriptionPosition;
		private readonly Guid _documentFormatId;

		public InvoiceThemeParameters ThemeSettings { get; }
		public bool IsReadonly { get; }

		public bool ShowPaymentReminderSection => LanguageHelper.FeatureAvailableForLanguages();

		public bool IsPaymentRemindersAvailable => _featureAccessService.IsQuoteAndInvoiceRemindersAvailable();

		/// <summary>
		/// Values 0, 1 and 2 are the same numbers written to InvoiceDescriptionPosition. A new list
		/// is built on every read.
		/// </summary>
		public List<PickListItem> DescriptionPositions => new List<PickListItem>
		{
			new PickListItem(0,AppStrings.DocumentFormatDescriptionDontShow),
			new PickListItem(1,AppStrings.DocumentFormatDescriptionPositionsTop),
			new PickListItem(2,AppStrings.DocumentFormatDescriptionPositionsBottom)
		};

		/// <summary>
		/// Rebuilt on every read from InvoiceFooter, which is inserted as raw HTML. The 100px
		/// clipped div with an inset white shadow shows only the top of the footer, fading out at
		/// the bottom.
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
			        <div>{ThemeSettings.InvoiceFooter}</div>
			  </body>
			</html>
		"
		};

		public ICommand SaveCommand { get; }
		public ICommand CancelCommand { get; }

		public DocumentThemeInvoicesViewModel(IWorkspace workspace, Guid? documentFormatId, InvoiceThemeParameters themeSettings, bool isReadonly = false) : base(workspace)
		{
			_featureAccessService = AppContext.GetService<IFeatureAccessService>();
			// A missing format id becomes Guid.Empty, which is what the preview payload then
			// carries.
			_documentFormatId = documentFormatId ?? System.Guid.Empty;
			ThemeSettings = themeSettings ?? throw new ArgumentNullException(nameof(themeSettings));

			// Example: print flag false with position 2 gives a remembered 2 and a shown 0. Saving
			// with 0 still selected sets the flag false and writes 2 back. A starting position of
			// 0 is remembered as 1.
			_initialDescriptionPosition = ThemeSettings.InvoiceDescriptionPosition != 0 ? ThemeSettings.InvoiceDescriptionPosition : 1;

			if (!ThemeSettings.InvoicePrintDescription)
			{
				ThemeSettings.InvoiceDescriptionPosition = 0;
			}

			IsReadonly = isReadonly;

			SaveCommand = new Command(Save);
			CancelCommand = new Command(() => DismissView());
		}

		private void Save()
		{
			// Failed validation leaves the view open and the task from Edit still pending.
			if (!Validator.Validate(ThemeSettings)) return;

			if (ThemeSettings.InvoiceDescriptionPosition == 0)
			{
				ThemeSettings.InvoicePrintDescription = false;
				ThemeSettings.InvoiceDescriptionPosition = _initialDescriptionPosition;
			}
			else
				ThemeSettings.InvoicePrintDescription = true;

			DismissView(true);
		}

		public void DismissView(bool save = false)
		{
			// Null-conditional because DismissView can run without Edit having created a task.
			// TrySetResult makes a second dismissal harmless instead of throwing.
			_tcs?.TrySetResult((save, ThemeSettings));

			PopViewFromWorkspace();
		}

		public async Task<(bool saved, InvoiceThemeParameters themeSettings)> Edit()
		{
			// A fresh source per call, so each Edit awaits only its own dismissal.
			_tcs = new TaskCompletionSource<(bool, InvoiceThemeParameters)>();

			PushViewOnToWorkspace();

			return await _tcs.Task;
		}

		public async void EditTerms()
		{
			var richTextEntry = new RichTextEntryViewModel
			{
				Workspace = Workspace,
				Text = ThemeSettings.InvoiceFooter,
				IsEnabled = !IsReadonly
			};

			richTextEntry.PushViewOnToWorkspace();

			// The handler is attached after the push, and UpdateTerms detaches it again.
			richTextEntry.EditingEnded += UpdateTerms;
		}

		private void UpdateTerms(object sender, EventArgs e)
		{
			// Detaching first means each editor updates the footer only once. Raising Footer makes
			// bound web views rebuild the HTML from the new text.
			if (!(sender is RichTextEntryViewModel model)) return;

			model.EditingEnded -= UpdateTerms;
			ThemeSettings.InvoiceFooter = model.Text;
			RaisePropertyChanged(nameof(Footer));
		}

		public async void ShowPreview()
		{
			// Passes this view model as its IDownloadPreview, with email and print turned off and
			// the document deleted when the preview closes.
			var preview = new DocumentPreviewViewModel(CurrentWorkspace, ThemeSettings.DraftInvoiceTitle, this)
			{
				DeleteDocumentOnClose = true,
				OnEmailDocument = null,
				OnPrintDocument = null
			};

			preview.PushViewOnToWorkspace();

			preview.OpenDocument();
		}

		/// <summary>
		/// Document and image requests both go through DownloadFile with the same payload and
		/// endpoint.
		/// </summary>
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
			// Any existing file at the path is removed before downloading to it.
			if (System.IO.File.Exists(filePath))
			{
				System.IO.File.Delete(filePath);
			}

			// Sends the format id plus the current in-memory settings, so the preview reflects
			// edits not yet saved. The result is the helper's success flag.
			var payload = new PreviewThemePayload<Guid, InvoiceThemeParameters>(_documentFormatId, ThemeSettings);

			return await AttachmentHelper.DownloadFileWithPayload($"{AppSettings.ServerUri}api/DocumentPreview/PreviewInvoice", filePath, payload, null, cacheWhileDisconnected: false);
		}
	}
}
