/*
 * Builds and drives the Android screen for one supplier invoice. InitializeTableView creates the
 * rows and sections, and OnBind, run from the constructor, ties those rows to the view model's
 * SupplierInvoice and subscribes to its ValidationFailed and Saved events; OnUnbind detaches those
 * events again. The toolbar buttons are rebuilt from AllowSave and AllowApprove when binding, when
 * the toolbar is initialized and after each save. Closing the supplier picker or leaving the
 * invoice number field starts a duplicate-invoice search, and a failed validation scrolls to the
 * first row that reports an error. On phones the toolbar title follows the device orientation and
 * is checked again on every size change.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Widget;

namespace JalneTia
{
	public class SupplierInvoiceDetailView : ToolBarTableView<SupplierInvoiceDetailViewModel>
	{
		private ListLabelledTextView _status;
		private ListSearchablePickList _supplier;
		private ListDatePicker _date;
		private ListDatePicker _dueDate;
		private ListLabelledEditText _invoiceNumber;
		private ListPickList _taxCalculationMethod;
		private TableViewListSection _supplierInvoiceLines;
		private TableViewListSection _totalItems;
		private TableViewListSection _supplierInvoiceNotes;
		private ListLabelledTextView _createdBy;
		private ListLabelledTextView _createdOn;
		/// <summary>
		/// Summary card at the top of the table; for invoices that are still New it is hidden and
		/// gets no bindings.
		/// </summary>
		private DetailOverviewControl _overviewControl;

		public override bool IsCacheable
			=> true;

		public SupplierInvoiceDetailView(MainActivity mainActivity, SupplierInvoiceDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
			// OnBind uses every row field directly, so those rows must already exist from
			// InitializeTableView when it runs.
			OnBind();
		}

		protected override void OnBind()
		{
			// These handlers are removed in OnUnbind; binding again without unbinding first would
			// attach each handler twice and run it twice per event.
			ViewModel.ValidationFailed += ViewModel_ValidationFailed;
			ViewModel.Saved += ViewModel_Saved;
			UpdateToolBarTitle();
			UpdateToolBarButtons();

			BindDetailOverview();

			_status.Bindings.Add("Text", ViewModel, "SupplierInvoice.StatusCaption");
			_supplier.Bindings.Add("SelectedItem", ViewModel, "SupplierInvoice.Supplier");
			_supplier.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");
			_supplier.Bindings.Add("IsAddButtonVisible", ViewModel, "SupplierInvoice.CanUpdate");
			_date.Bindings.Add("Value", ViewModel, "SupplierInvoice.InvoiceDate");
			_date.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");
			_dueDate.Bindings.Add("Value", ViewModel, "SupplierInvoice.DueDate");
			_dueDate.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");
			_invoiceNumber.Bindings.Add("Text", ViewModel, "SupplierInvoice.InvoiceNumber");
			_invoiceNumber.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");
			// The list is assigned directly so the picker has items straight away; the binding on
			// the next line keeps it current if TaxCalculationMethods changes.
			_taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
			_taxCalculationMethod.Bindings.Add("ItemsSource", ViewModel, "TaxCalculationMethods");
			// These two bindings use the invoice object read at this moment as their source,
			// unlike the path bindings above that start from ViewModel.
			_taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel.SupplierInvoice, "SelectedTaxCalculationMethod");
			_taxCalculationMethod.Bindings.Add("IsEnabled", ViewModel.SupplierInvoice, "CanUpdate");

			_supplierInvoiceLines.Bindings.Add("ItemsSource", ViewModel, "SupplierInvoice.SupplierInvoiceLines", BindingMode.OneWay);
			_supplierInvoiceLines.Bindings.Add("IsAddButtonVisible", ViewModel, "SupplierInvoice.CanUpdate");
			// The inverted converter makes the empty-list hint the complement of the add button:
			// an editable invoice shows the add button, a read-only one shows the hint.
			_supplierInvoiceLines.Bindings.Add("IsNoItemsHintVisible", ViewModel, "SupplierInvoice.CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());
			_totalItems.Bindings.Add("ItemsSource", ViewModel, "SupplierInvoice.TotalItems", BindingMode.OneWay);
			_supplierInvoiceNotes.Bindings.Add("ItemsSource", ViewModel, "SupplierInvoice.SupplierInvoiceNotes", BindingMode.OneWay);
			_supplierInvoiceNotes.Bindings.Add("IsAddButtonVisible", ViewModel, "SupplierInvoice.CanUpdateNotes", BindingMode.OneWay);
			// Notes follow CanUpdateNotes rather than CanUpdate, so note editing is controlled
			// separately from the invoice fields.
			_supplierInvoiceNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel, "SupplierInvoice.CanUpdateNotes", BindingMode.OneWay, new InvertedBooleanConverter());

			_createdBy.Bindings.Add("Text", ViewModel, "SupplierInvoice.CreatedBy");
			_createdOn.Bindings.Add("Text", ViewModel, "SupplierInvoice.CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Full));

			// The table is refreshed only after all bindings are in place, and the screen then
			// opens at its first section.
			TableView.NotifyItemsChanged();
			TableView.ScrollToTop();
		}

		private void BindDetailOverview()
		{
			// A New invoice has nothing to summarise yet, so the card is set to Gone, which takes
			// no space, and the method returns before adding bindings.
			_overviewControl.Visibility = ViewModel.SupplierInvoice.EntityState == EntityState.New ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;

			if (ViewModel.SupplierInvoice.EntityState == EntityState.New)
			{
				return;
			}

			// The left badge keeps a fixed style with empty text; its text is filled in by the
			// InvoiceNumberFallbackCaption binding below.
			_overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
			_overviewControl.Bindings.Add("MainTitle", ViewModel.SupplierInvoice, "SupplierContact");
			// The converter receives a function that returns the current invoice, so it can read
			// the invoice itself as well as the Status value it converts.
			_overviewControl.Bindings.Add("RightBadgeProperties", ViewModel.SupplierInvoice, "Status", BindingMode.OneWay, new SupplierInvoiceStatusToBadgePropertiesConverter(() => ViewModel.SupplierInvoice));
			_overviewControl.Bindings.Add("LeftBadgeText", ViewModel.SupplierInvoice, "InvoiceNumberFallbackCaption");
			_overviewControl.Bindings.Add("FirstRowOfDetails", ViewModel.SupplierInvoice, "SupplierAddress");
			_overviewControl.Bindings.Add("SecondRowOfDetails", ViewModel.SupplierInvoice, "DueDate", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Standard));
			// Each contact button is disabled when its source string is empty. For example, an
			// empty SupplierAddress has no content, the inverted converter turns that false into
			// true, and FirstButtonDisabled becomes true.
			_overviewControl.Bindings.Add("FirstButtonDisabled", ViewModel.SupplierInvoice, "SupplierAddress", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
			_overviewControl.FirstButtonTapped = () => ViewModel.NavigateToSupplier();
			_overviewControl.Bindings.Add("SecondButtonDisabled", ViewModel.SupplierInvoice, "SupplierEmail", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
			_overviewControl.SecondButtonTapped = () => ViewModel.EmailSupplier();
			_overviewControl.Bindings.Add("ThirdButtonDisabled", ViewModel.SupplierInvoice, "SupplierCallingPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
			_overviewControl.ThirdButtonTapped = () => ViewModel.ShowCallingOptions();
			_overviewControl.Bindings.Add("FourthButtonDisabled", ViewModel.SupplierInvoice, "SupplierMobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
			_overviewControl.FourthButtonTapped = () => ViewModel.ShowMessagingOptions();
		}

		protected override void OnUnbind()
		{
			ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
			ViewModel.Saved -= ViewModel_Saved;
			base.OnUnbind();
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			// This builds only the buttons; the title is handled separately by UpdateToolBarTitle.
			UpdateToolBarButtons();
		}

		protected override void InitializeTableView(TableView tableView)
		{
			// Sections are added in display order: the overview card, the invoice details, the
			// lines, the totals, the notes and then the audit information.
			var overview = new TableViewSection(Context);
			_overviewControl = new DetailOverviewControl(Context);
			// Each button gets an active image and a disabled image; which one shows follows the
			// matching Disabled binding set in BindDetailOverview.
			_overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
			_overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
			_overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
			_overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
			overview.Add(_overviewControl);
			tableView.Sections.Add(overview);

			var detailsSection = new TableViewSection(Context, AppStrings.SupplierInvoiceDetails);
			tableView.Sections.Add(detailsSection);
			_status = new ListLabelledTextView(Context, AppStrings.SupplierInvoiceStatus);
			_status.IsEnabled = false;
			detailsSection.Add(_status);

			_supplier = new ListSearchablePickList(Context, AppStrings.Supplier);
			_supplier.DisplayPath = "SupplierName";
			_supplier.Hint = AppStrings.Required;
			_supplier.SearchHint = AppStrings.SearchForSupplier;
			_supplier.NoItemsHint = AppStrings.SupplierNotFound;
			_supplier.IsNoItemsHintVisible = true;
			_supplier.IsMultiline = true;
			_supplier.ListViewItemViewType = typeof(InvoiceSupplierListItemView);
			// The picker supplies the search text and a callback. When no callback is given the
			// search is skipped; otherwise the view model's results are passed to the callback
			// once the await completes.
			_supplier.Search += async (s, e) =>
			{
				var callback = e.Callback;
				if (callback != null)
				{
					var suppliers = await ViewModel.SearchForSupplier(e.SearchText);
					callback(suppliers);
				}
			};
			_supplier.AddButtonClick += (s, e) =>
			{
				_supplier.PopFromWorkspace(false);
				ViewModel.AddNewSupplier();
			};
			// This works together with the invoice number's LostFocus handler so that the
			// duplicate-invoice check runs again after either the supplier or the number is
			// edited.
			_supplier.AfterPopFromWorkspace += (a, b) => ViewModel.SearchForDuplicateSupplierInvoice();
			detailsSection.Add(_supplier);

			_date = new ListDatePicker(Context, AppStrings.SupplierInvoiceDate);
			_date.Hint = AppStrings.Required;
			detailsSection.Add(_date);
			_dueDate = new ListDatePicker(Context, AppStrings.DueDate);
			_dueDate.Hint = AppStrings.Required;
			detailsSection.Add(_dueDate);
			_invoiceNumber = new ListLabelledEditText(Context, AppStrings.SupplierInvoiceNumber);
			_invoiceNumber.Orientation = Orientation.Vertical;
			_invoiceNumber.LostFocus += (a, b) => ViewModel.SearchForDuplicateSupplierInvoice();
			detailsSection.Add(_invoiceNumber);
			_taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId);
			_taxCalculationMethod.DisplayPath = "Description";
			detailsSection.Add(_taxCalculationMethod);

			_supplierInvoiceLines = new TableViewListSection(Context, AppStrings.SupplierInvoiceLines, true);
			_supplierInvoiceLines.GetItemViewType += (s, e) => e.ViewType = typeof(SupplierInvoiceLineListItemView);
			// Every line row is a SupplierInvoiceLineListItemView, and a tap casts its item to
			// SupplierInvoiceLineEntity, so the bound list must hold only that type or the cast
			// throws.
			_supplierInvoiceLines.ItemClick += (s, e) => ViewModel.EditSupplierInvoiceLine((SupplierInvoiceLineEntity)e.Item);
			_supplierInvoiceLines.AddButtonText = AppStrings.AddNewSupplierInvoiceLine;
			_supplierInvoiceLines.AddButtonClick += (s, e) => ViewModel.AddNewSupplierInvoiceLine();
			_supplierInvoiceLines.NoItemsHint = AppStrings.NoSupplierInvoiceLines;
			tableView.Sections.Add(_supplierInvoiceLines);

			_totalItems = new TableViewListSection(Context, AppStrings.SupplierInvoiceTotals, true);
			// Totals rows get no click or add handlers, so this section is display-only.
			_totalItems.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
			tableView.Sections.Add(_totalItems);

			_supplierInvoiceNotes = new TableViewListSection(Context, AppStrings.SupplierInvoiceNotes, true);
			_supplierInvoiceNotes.GetItemViewType += (s, e) => e.ViewType = typeof(SupplierInvoiceNoteListItemView);
			// Note taps cast the item to SupplierInvoiceNoteEntity, so the notes list must hold
			// only that type.
			_supplierInvoiceNotes.ItemClick += (s, e) => ViewModel.EditSupplierInvoiceNote((SupplierInvoiceNoteEntity)e.Item);
			_supplierInvoiceNotes.AddButtonText = AppStrings.AddNewSupplierInvoiceNote;
			_supplierInvoiceNotes.AddButtonClick += (s, e) => ViewModel.AddNewSupplierInvoiceNote();
			_supplierInvoiceNotes.NoItemsHint = AppStrings.NoSupplierInvoiceNotes;
			tableView.Sections.Add(_supplierInvoiceNotes);

			var auditInformation = new TableViewSection(Context, AppStrings.AuditInformation);
			tableView.Sections.Add(auditInformation);
			_createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy);
			_createdBy.IsEnabled = false;
			auditInformation.Add(_createdBy);
			_createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn);
			_createdOn.IsEnabled = false;
			auditInformation.Add(_createdOn);
		}

		private void UpdateToolBarButtons()
		{
			var rightViews = new System.Collections.Generic.List<ToolBarButton>();
			var leftViews = new System.Collections.Generic.List<ToolBarButton>();

			// With AllowSave true the toolbar shows Save, then Approve if allowed, then Options on
			// the right, and Cancel on the left. With AllowSave false, Back appears on the left
			// only when the workspace holds other views, and the right side keeps Approve if
			// allowed plus Options.
			if (ViewModel.AllowSave)
			{
				var saveButton = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.SaveCaption, () =>
				{
					ViewModel.Save();
				});
				rightViews.Add(saveButton);
			}
			else if (Workspace.Views.Any())
			{
				var backButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
				{
					PopFromWorkspace(true);
				});
				leftViews.Add(backButton);
			}

			if (ViewModel.AllowApprove)
			{
				var approveButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.ApproveSupplierInvoice, () =>
				{
					ViewModel.Approve();
				});
				rightViews.Add(approveButton);
			}

			// Options is added in every state, so the right side is never empty.
			var optionsButton = new ToolBarButton(Context, SystemButtonType.Action, () =>
			{
				ViewModel.ShowOptions();
			});
			rightViews.Add(optionsButton);

			if (ViewModel.AllowSave)
			{
				var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
				{
					ViewModel.Cancel();
				});
				leftViews.Add(cancelButton);
			}

			// New lists are assigned each time, so no button from an earlier call survives.
			ToolBar.RightViews = rightViews;
			ToolBar.LeftViews = leftViews;
		}

		private void UpdateToolBarTitle()
		{
			// On devices other than phones the title is left untouched.
			if (DeviceType != DeviceType.Phone)
			{
				return;
			}

			// Clearing first removes any landscape binding from an earlier call, so in portrait
			// the title stays null instead of still following the caption.
			ToolBar.Bindings.Clear();
			ToolBar.Title = null;

			if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
			{
				ToolBar.Bindings.Add("Title", ViewModel, "SupplierInvoice.FullInvoiceNumberFallbackCaption", BindingMode.OneWay);
			}
		}

		private void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			// Sections and their items are scanned in display order, and the first ListItemView
			// that reports errors is taken; other item types are ignored.
			var itemView = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().Where(item => item.HasErrors).FirstOrDefault();

			if (itemView == null)
			{
				// When no row reports an error, focus and scroll position are left as they are.
				return;
			}

			this.ClearCurrentFocus();

			TableView.SmoothScrollToItem(itemView);
		}

		private void ViewModel_Saved(object sender, EventArgs e)
		{
			// The buttons are rebuilt so they reflect AllowSave and AllowApprove as they stand
			// after the save.
			UpdateToolBarButtons();
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			// This runs after the base handler, so a rotation, which changes the size, switches
			// the phone title between bound and blank.
			UpdateToolBarTitle();
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();
			base.OnShow();
		}
	}
}
