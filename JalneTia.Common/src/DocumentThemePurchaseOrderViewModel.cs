/*
 * Lets the user edit purchase order theme settings in a pushed view, and returns the outcome
 * through an awaited task, with no preview download. Edit creates a TaskCompletionSource and
 * pushes the view. Save, after validation, or Cancel then calls DismissView, which completes it
 * with a saved flag and the same settings instance, edited in place, and pops the view. Whether
 * the description prints is shown as one pick list position where 0 means hidden; the constructor
 * folds the flag in and Save splits it back out.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia
{
	public class DocumentThemePurchaseOrderViewModel : ViewModel
	{
		private TaskCompletionSource<(bool saved, PurchaseOrderThemeParameters themeSettings)> _tcs;
		/// <summary>
		/// Non-zero position written back when the user saves with 0 selected. A stored 0 is
		/// remembered as 1.
		/// </summary>
		private readonly int _initialDescriptionPosition;

		public PurchaseOrderThemeParameters ThemeSettings { get; }
		public bool IsReadonly { get; }

		/// <summary>
		/// 0, 1 and 2 match the values PurchaseOrderDescriptionPosition takes in the constructor
		/// and Save.
		/// </summary>
		public List<PickListItem> DescriptionPositions => new List<PickListItem>
		{
			new PickListItem(0,AppStrings.DocumentFormatDescriptionDontShow),
			new PickListItem(1,AppStrings.DocumentFormatDescriptionPositionsTop),
			new PickListItem(2,AppStrings.DocumentFormatDescriptionPositionsBottom)
		};

		/// <summary>
		/// Recomputed from PurchaseOrderFooter on each read, as raw HTML in a 100px clipped box
		/// fading to white.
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
			        <div>{ThemeSettings.PurchaseOrderFooter}</div>
			  </body>
			</html>
		"
		};

		public ICommand SaveCommand { get; }
		public ICommand CancelCommand { get; }

		public DocumentThemePurchaseOrderViewModel(IWorkspace workspace, PurchaseOrderThemeParameters themeSettings, bool isReadonly = false) : base(workspace)
		{
			ThemeSettings = themeSettings ?? throw new System.ArgumentNullException(nameof(themeSettings));

			_initialDescriptionPosition = ThemeSettings.PurchaseOrderDescriptionPosition != 0 ? ThemeSettings.PurchaseOrderDescriptionPosition : 1;

			// Example: print off with position 1 shows 0 and remembers 1. Saving 0 writes print
			// off and position 1; saving 2 writes print on and position 2.
			if (!ThemeSettings.PurchaseOrderPrintDescription)
			{
				ThemeSettings.PurchaseOrderDescriptionPosition = 0;
			}

			IsReadonly = isReadonly;

			SaveCommand = new Command(Save);
			CancelCommand = new Command(() => DismissView());
		}

		private void Save()
		{
			// Invalid settings keep the view open and the Edit task incomplete.
			if (!Validator.Validate(ThemeSettings)) return;

			if (ThemeSettings.PurchaseOrderDescriptionPosition == 0)
			{
				ThemeSettings.PurchaseOrderPrintDescription = false;
				ThemeSettings.PurchaseOrderDescriptionPosition = _initialDescriptionPosition;
			}
			else
				ThemeSettings.PurchaseOrderPrintDescription = true;

			DismissView(true);
		}

		public void DismissView(bool save = false)
		{
			// Tolerates having no pending Edit, and repeated calls.
			_tcs?.TrySetResult((save, ThemeSettings));

			PopViewFromWorkspace();
		}

		public async Task<(bool saved, PurchaseOrderThemeParameters themeSettings)> Edit()
		{
			// Each call gets its own source, completed only by DismissView.
			_tcs = new TaskCompletionSource<(bool, PurchaseOrderThemeParameters)>();

			PushViewOnToWorkspace();

			return await _tcs.Task;
		}

		public async void EditTerms()
		{
			var richTextEntry = new RichTextEntryViewModel
			{
				Workspace = Workspace,
				Text = ThemeSettings.PurchaseOrderFooter,
				IsEnabled = !IsReadonly
			};

			richTextEntry.PushViewOnToWorkspace();

			// Subscribed after the push, and detached in UpdateTerms.
			richTextEntry.EditingEnded += UpdateTerms;
		}

		private void UpdateTerms(object sender, System.EventArgs e)
		{
			// Ignores senders that are not the rich text editor. Otherwise it detaches, copies the
			// text and refreshes Footer.
			if (!(sender is RichTextEntryViewModel model)) return;

			model.EditingEnded -= UpdateTerms;
			ThemeSettings.PurchaseOrderFooter = model.Text;
			RaisePropertyChanged(nameof(Footer));
		}
	}
}
