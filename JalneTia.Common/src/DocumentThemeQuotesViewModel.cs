/*
 * Lets the user edit quote (estimate) theme settings in a pushed view, and hands the outcome back
 * through an awaited task. Edit creates a TaskCompletionSource and pushes the view. Save, after
 * validation, or Cancel then calls DismissView, which completes it with a saved flag and the same
 * settings instance, edited in place, and pops the view. The description print flag is shown as
 * one pick list where 0 means hidden; the constructor folds it in and Save splits it back out. The
 * footer is edited in a rich text view, and previews come from the PreviewEstimate endpoint using
 * the current unsaved settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
	public class DocumentThemeQuotesViewModel : ViewModel, IDownloadPreview
	{
		/// <summary>
		/// Resolved in the constructor and read by ShowQuoteReminderSection on each get.
		/// </summary>
		private readonly IFeatureAccessService _featureAccessService;
		private TaskCompletionSource<(bool saved, EstimateThemeParameters themeSettings)> _tcs;
		/// <summary>
		/// Non-zero position restored when the user saves with 0 (don't show) selected. An incoming
		/// 0 is remembered as 1.
		/// </summary>
		private readonly int _initialDescriptionPosition;
		private readonly Guid _documentFormatId;

		public EstimateThemeParameters ThemeSettings { get; }
		public bool IsReadonly { get; }

		public bool ShowQuoteReminderSection => _featureAccessService.IsQuoteAndInvoiceRemindersAvailable();

		/// <summary>
		/// 0, 1 and 2 are the values stored in EstimateDescriptionPosition. A new list is built per
		/// read.
		/// </summary>
		public List<PickListItem> DescriptionPositions => new List<PickListItem>
		{
			new PickListItem(0,AppStrings.DocumentFormatDescriptionDontShow),
			new PickListItem(1,AppStrings.DocumentFormatDescriptionPositionsTop),
			new PickListItem(2,AppStrings.DocumentFormatDescriptionPositionsBottom)
		};

		/// <summary>
		/// Regenerated from EstimateFooter on every read, inserted as raw HTML into a 100px clipped
		/// box whose inset shadow fades the bottom to white.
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
			        <div>{ThemeSettings.EstimateFooter}</div>
			  </body>
			</html>
		"
		};

		public ICommand SaveCommand { get; }
		public ICommand CancelCommand { get; }

		public DocumentThemeQuotesViewModel(IWorkspace workspace, Guid? documentFormatId, EstimateThemeParameters themeSettings, bool isReadonly = false) : base(workspace)
		{
			_featureAccessService = AppContext.GetService<IFeatureAccessService>();
			// A null id becomes Guid.Empty for the preview payload.
			_documentFormatId = documentFormatId ?? System.Guid.Empty;
			ThemeSettings = themeSettings ?? throw new ArgumentNullException(nameof(themeSettings));

			// Example: print off with position 2 shows 0 and remembers 2. Saving with 0 writes
			// print off and restores 2, while choosing 1 writes print on and position 1.
			_initialDescriptionPosition = ThemeSettings.EstimateDescriptionPosition != 0 ? ThemeSettings.EstimateDescriptionPosition : 1;

			if (!ThemeSettings.EstimatePrintDescription)
			{
				ThemeSettings.EstimateDescriptionPosition = 0;
			}

			IsReadonly = isReadonly;

			SaveCommand = new Command(Save);
			CancelCommand = new Command(() => DismissView());
		}

		private void Save()
		{
			// On failed validation the view stays open and the awaited task stays pending.
			if (!Validator.Validate(ThemeSettings)) return;

			if (ThemeSettings.EstimateDescriptionPosition == 0)
			{
				ThemeSettings.EstimatePrintDescription = false;
				ThemeSettings.EstimateDescriptionPosition = _initialDescriptionPosition;
			}
			else
				ThemeSettings.EstimatePrintDescription = true;

			DismissView(true);
		}

		public void DismissView(bool save = false)
		{
			// Null-conditional since no Edit may have run. TrySetResult keeps a second dismissal
			// from throwing.
			_tcs?.TrySetResult((save, ThemeSettings));

			PopViewFromWorkspace();
		}

		public async Task<(bool saved, EstimateThemeParameters themeSettings)> Edit()
		{
			// A new source per call, so the await ends only at this view's dismissal.
			_tcs = new TaskCompletionSource<(bool, EstimateThemeParameters)>();

			PushViewOnToWorkspace();

			return await _tcs.Task;
		}

		public async void EditTerms()
		{
			var richTextEntry = new RichTextEntryViewModel
			{
				Workspace = Workspace,
				Text = ThemeSettings.EstimateFooter,
				IsEnabled = !IsReadonly
			};

			richTextEntry.PushViewOnToWorkspace();

			// Attached after the push. UpdateTerms detaches it so it fires once per editor.
			richTextEntry.EditingEnded += UpdateTerms;
		}

		private void UpdateTerms(object sender, System.EventArgs e)
		{
			// Non-editor senders are ignored. Raising Footer makes bound web views reload with the
			// new text.
			if (!(sender is RichTextEntryViewModel model)) return;

			model.EditingEnded -= UpdateTerms;
			ThemeSettings.EstimateFooter = model.Text;
			RaisePropertyChanged(nameof(Footer));
		}

		public async void ShowPreview()
		{
			// Uses this view model as the IDownloadPreview, disables email and print, and deletes
			// the file on close.
			var preview = new DocumentPreviewViewModel(CurrentWorkspace, ThemeSettings.DraftEstimateTitle, this)
			{
				DeleteDocumentOnClose = true,
				OnEmailDocument = null,
				OnPrintDocument = null
			};

			preview.PushViewOnToWorkspace();

			preview.OpenDocument();
		}

		/// <summary>
		/// Document and image both go through DownloadFile with the same request.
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
			// Removes any existing file at the target path first.
			if (System.IO.File.Exists(filePath))
			{
				System.IO.File.Delete(filePath);
			}

			// Format id plus unsaved settings, so the preview shows current edits. The last
			// argument turns off caching while disconnected.
			var payload = new PreviewThemePayload<Guid, EstimateThemeParameters>(_documentFormatId, ThemeSettings);

			return await AttachmentHelper.DownloadFileWithPayload($"{AppSettings.ServerUri}api/DocumentPreview/PreviewEstimate", filePath, payload, null, false);
		}
	}
}
