/*
 * Builds and binds the edit screen for one supplier invoice. InitializeTableView creates the rows
 * and sections and wires tap, search and add handlers to view-model methods. OnBind then attaches
 * property bindings to those controls and subscribes to validation and save events. OnBind reads
 * controls created by InitializeTableView and the feature service set in InitializeServices, so
 * both must have run before it. The toolbar buttons are rebuilt from AllowSave and AllowApprove on
 * bind and after each save, and the phone title is chosen again whenever the view size changes.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Mellatra.Core;
using Mellatra.Core.Application;
using Mellatra.Core.Application.FeatureAccess;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common;
using System.Linq;
using static Android.Views.View;

namespace JalneTia
{
    public class SupplierInvoiceDetailView : ToolBarTableView<SupplierInvoiceDetailViewModel>
    {
        /// <summary>
        /// Set in InitializeServices and read both when building the table and when binding.
        /// IsStaffActivityHistoryAvailable must give the same answer both times, because _createdBy
        /// exists only if it was true at build time.
        /// </summary>
        private IFeatureAccessService _featureAccessService;
        private ListLabelledTextView _status;
        private ListSearchablePickListV2 _supplier;
        private ListDatePicker _date;
        private ListDatePicker _dueDate;
        private ListLabelledEditText _invoiceNumber;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _supplierInvoiceLines;
        private TableViewListSection _totalItems;
        private TableViewListSection _supplierInvoiceNotes;
        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;
        private DetailOverviewControl _overviewControl;
        /// <summary>
        /// Holds only the scanned-document InfoView. Its visibility is bound in OnBind to the
        /// invoice's ShowScannedFromDocumentWarning, so the section is hidden whenever that flag is
        /// false.
        /// </summary>
        private TableViewSection _scannedFromDocumentWarningSection;
        private InfoView _scannedFromDocumentWarning;

        public SupplierInvoiceDetailView(MainActivity mainActivity, SupplierInvoiceDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // OnBind dereferences every control field and the feature service, so the table view
            // and services must already be set up when this line runs, after the base constructor
            // has returned.
            OnBind();
        }

        protected override void InitializeServices()
        {
            base.InitializeServices();
            // InitializeTableView and OnBind both ask this service whether the created-by row is
            // available.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        protected override void OnBind()
        {
            // OnUnbind removes both handlers again; without that removal the view model would keep
            // calling into a detached view.
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.Saved += ViewModel_Saved;
            UpdateToolBarTitle();
            UpdateToolBarButtons();
            BindDetailOverview();

            // This binding, the tax-method bindings and the overview bindings use the
            // SupplierInvoice object read at this moment as their source, rather than a path
            // through ViewModel.
            _scannedFromDocumentWarningSection.LegacyBindings.Add("IsVisible", ViewModel.SupplierInvoice, "ShowScannedFromDocumentWarning", LegacyBindingMode.OneWay);
            _status.LegacyBindings.Add("Text", ViewModel, "SupplierInvoice.StatusCaption");
            _supplier.LegacyBindings.Add("SelectedItem", ViewModel, "SupplierInvoice.Supplier");
            // CanUpdate controls both whether the supplier can be changed and whether its add
            // button shows, so a read-only invoice also hides supplier creation here.
            _supplier.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");
            _supplier.LegacyBindings.Add("IsAddButtonVisible", ViewModel, "SupplierInvoice.CanUpdate");
            _date.LegacyBindings.Add("Value", ViewModel, "SupplierInvoice.InvoiceDate");
            _date.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");
            _dueDate.LegacyBindings.Add("Value", ViewModel, "SupplierInvoice.DueDate");
            _dueDate.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");
            _invoiceNumber.LegacyBindings.Add("Text", ViewModel, "SupplierInvoice.InvoiceNumber");
            _invoiceNumber.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoice.CanUpdate");

            // Assigned directly so the list has its choices at once, and also bound on the next
            // line so a later change to TaxCalculationMethods reaches the picker.
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.LegacyBindings.Add("ItemsSource", ViewModel, "TaxCalculationMethods");
            _taxCalculationMethod.LegacyBindings.Add("SelectedItem", ViewModel.SupplierInvoice, "SelectedTaxCalculationMethod");
            _taxCalculationMethod.LegacyBindings.Add("IsEnabled", ViewModel.SupplierInvoice, "CanUpdate");

            _supplierInvoiceLines.LegacyBindings.Add("ItemsSource", ViewModel, "SupplierInvoice.SupplierInvoiceLines", LegacyBindingMode.OneWay);
            _supplierInvoiceLines.LegacyBindings.Add("IsAddButtonVisible", ViewModel, "SupplierInvoice.CanUpdate");
            // InvertedBooleanConverter flips CanUpdate. An editable invoice shows the add button
            // and hides the empty hint; a read-only one hides the button and shows the hint, so an
            // empty list always shows exactly one of the two.
            _supplierInvoiceLines.LegacyBindings.Add("IsNoItemsHintVisible", ViewModel, "SupplierInvoice.CanUpdate", LegacyBindingMode.OneWay, new InvertedBooleanConverter());

            _totalItems.LegacyBindings.Add("ItemsSource", ViewModel, "SupplierInvoice.TotalItems", LegacyBindingMode.OneWay);
            _supplierInvoiceNotes.LegacyBindings.Add("ItemsSource", ViewModel, "SupplierInvoice.SupplierInvoiceNotes", LegacyBindingMode.OneWay);
            // Notes follow their own CanUpdateNotes flag rather than the invoice's CanUpdate.
            _supplierInvoiceNotes.LegacyBindings.Add("IsAddButtonVisible", ViewModel, "SupplierInvoice.CanUpdateNotes", LegacyBindingMode.OneWay);
            _supplierInvoiceNotes.LegacyBindings.Add("IsNoItemsHintVisible", ViewModel, "SupplierInvoice.CanUpdateNotes", LegacyBindingMode.OneWay, new InvertedBooleanConverter());

            // Must test the same condition as InitializeTableView, because _createdBy is only
            // constructed when this returns true; binding it otherwise would dereference null.
            if (_featureAccessService.IsStaffActivityHistoryAvailable())
            {
                _createdBy.LegacyBindings.Add("Text", ViewModel, "SupplierInvoice.CreatedBy");
            }

            _createdOn.LegacyBindings.Add("Text", ViewModel, "SupplierInvoice.CreatedOn", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.TimeAndDateFormat));
            // All bindings are added before the table is told its items changed, so the refresh
            // shows bound values; the scroll then starts the form at the top.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Configures the summary card only for invoices that already exist. For an Added invoice
        /// the card is set to Gone and the method returns before any binding or button handler is
        /// attached.
        /// </summary>
        private void BindDetailOverview()
        {
            _overviewControl.Visibility = ViewModel.SupplierInvoice.EntityState == EntityState.Added ? ViewStates.Gone : ViewStates.Visible;
            if (ViewModel.SupplierInvoice.EntityState == EntityState.Added) return;
            // The left badge gets a fixed style here; its text comes from the
            // InvoiceNumberFallbackCaption binding below.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.LegacyBindings.Add("MainTitle", ViewModel.SupplierInvoice, "SupplierContact");
            // The converter receives a lambda instead of the invoice itself, so it reads
            // ViewModel.SupplierInvoice at each conversion rather than the object present at bind
            // time.
            _overviewControl.LegacyBindings.Add("RightBadgeProperties", ViewModel.SupplierInvoice, "Status", LegacyBindingMode.OneWay, new SupplierInvoiceStatusToBadgePropertiesConverter(() => ViewModel.SupplierInvoice));
            _overviewControl.LegacyBindings.Add("LeftBadgeText", ViewModel.SupplierInvoice, "InvoiceNumberFallbackCaption");
            _overviewControl.LegacyBindings.Add("FirstRowOfDetails", ViewModel.SupplierInvoice, "SupplierAddress");
            _overviewControl.LegacyBindings.Add("SecondRowOfDetails", ViewModel.SupplierInvoice, "DueDate", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.SummaryDateShortRelativeFormat));
            // Each action button is disabled when its contact value is empty. For example, a blank
            // SupplierAddress makes the inverted converter yield true, so Navigate is greyed out;
            // the email, calling and mobile buttons follow the same rule.
            _overviewControl.LegacyBindings.Add("FirstButtonDisabled", ViewModel.SupplierInvoice, "SupplierAddress", LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () => ViewModel.NavigateToSupplier();
            _overviewControl.LegacyBindings.Add("SecondButtonDisabled", ViewModel.SupplierInvoice, "SupplierEmail", LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => ViewModel.EmailSupplier();
            _overviewControl.LegacyBindings.Add("ThirdButtonDisabled", ViewModel.SupplierInvoice, "SupplierCallingPhoneNumber", LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => ViewModel.ShowCallingOptions();
            _overviewControl.LegacyBindings.Add("FourthButtonDisabled", ViewModel.SupplierInvoice, "SupplierMobileNumber", LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FourthButtonTapped = () => ViewModel.ShowMessagingOptions();
        }

        /// <summary>
        /// Detaches exactly the two handlers that OnBind attached, then lets the base class finish
        /// unbinding.
        /// </summary>
        protected override void OnUnbind()
        {
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            ViewModel.Saved -= ViewModel_Saved;

            base.OnUnbind();
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // The toolbar parameter is not used; the buttons are placed on the view's own ToolBar.
            UpdateToolBarButtons();
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Sections are added in display order: warning, overview card, details, lines, totals,
            // notes, audit. ValidationFailed walks them in this same order to pick the first row
            // with errors.
            _scannedFromDocumentWarningSection = new TableViewSection(Context);
            _scannedFromDocumentWarning = new InfoView(Context)
            {
                InfoText = AppStrings.BillScannedFromDocumentWarningHtml,
                IsHtmlInfoText = true,
                Image = ImageSourceHelper.CircleSparkleIcon
            };

            _scannedFromDocumentWarningSection.Add(_scannedFromDocumentWarning);
            tableView.Sections.Add(_scannedFromDocumentWarningSection);



            TableViewSection detailOverviewSection = new TableViewSection(Context);
            _overviewControl = new DetailOverviewControl(Context);
            // Each overview button gets an enabled and a disabled image; the ButtonDisabled
            // bindings in BindDetailOverview choose between them.
            _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
            _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);

            detailOverviewSection.Add(_overviewControl);
            tableView.Sections.Add(detailOverviewSection);

            TableViewSection invoiceDetailsSection = new TableViewSection(Context, AppStrings.SupplierInvoiceDetails);
            tableView.Sections.Add(invoiceDetailsSection);

            // Read-only display of the bound status caption.
            _status = new ListLabelledTextView(Context, AppStrings.SupplierInvoiceStatus)
                .SetAutomationIdForView("Status");
            _status.IsEnabled = false;
            invoiceDetailsSection.Add(_status);

            _supplier = new ListSearchablePickListV2(Context, AppStrings.Supplier)
                .SetAutomationIdForView("Supplier");

            _supplier.DisplayPath = "SupplierName";
            _supplier.Hint = AppStrings.Required;
            _supplier.SearchHint = AppStrings.SearchForSupplier;
            _supplier.NoItemsHint = AppStrings.SupplierNotFound;
            _supplier.IsNoItemsHintVisible = true;
            _supplier.IsMultiline = true;
            _supplier.ListViewItemViewType = typeof(InvoiceSupplierListItemView);

            // Async handler that passes the search text to the view model and hands the resulting
            // list to the picker's callback. When the event carries no callback, no search is run.
            _supplier.Search += async (s, e) =>
            {
                var callback = e.Callback;
                if (callback != null)
                {
                    callback(await ViewModel.SearchForSupplier(e.SearchText));
                }
            };

            _supplier.AddButtonClick += (s, e) => CreateSupplier();

            // Closing the supplier picker reruns the duplicate-invoice check. Leaving the
            // invoice-number field below does the same, so editing either value triggers the
            // check.
            _supplier.AfterPopFromWorkspace += (a, b) => ViewModel.SearchForDuplicateSupplierInvoice();
            _supplier.IsNoneExistVisible = true;
            _supplier.NoneExistTitle = AppStrings.SupplierSearchNoneExistTitle;
            _supplier.NoneExistSubtext = AppStrings.SupplierSearchNoneExistSubtext;
                // Add-supplier options are wired only when the invoice is editable at build time.
                // This is not re-evaluated later, although the IsAddButtonVisible binding in
                // OnBind can still hide the add button.
                if (ViewModel.SupplierInvoice.CanUpdate)
                {
                    _supplier.AddButtonType = SystemButtonType.Primary;
                    _supplier.AddButtonText = AppStrings.SupplierSearchAddButton;
                    _supplier.NoneExistAddButtonText = AppStrings.SupplierSearchNoneExistAddButton;
                    _supplier.NoneExistAddButtonTap += (s, e) => CreateSupplier();
                    _supplier.IsButtonWithSearchTextVisible = true;
                    _supplier.ButtonWithSearchTextCaption = AppStrings.SupplierSearchAddButtonWithText;
                    // The search text typed into the picker is passed on as the new supplier's
                    // name.
                    _supplier.ButtonWithSearchTextClick += (s, e) => CreateSupplier(e);
                }
                invoiceDetailsSection.Add(_supplier);

            _date = new ListDatePicker(Context, AppStrings.SupplierInvoiceDate).SetAutomationIdForView("InvoiceDate");
            _date.Hint = AppStrings.Required;
            invoiceDetailsSection.Add(_date);

            _dueDate = new ListDatePicker(Context, AppStrings.DueDate).SetAutomationIdForView("DueDate");
            _dueDate.Hint = AppStrings.Required;
            invoiceDetailsSection.Add(_dueDate);

            _invoiceNumber = new ListLabelledEditText(Context, AppStrings.SupplierInvoiceNumber)
                .SetAutomationIdForView("InvoiceNumber");
            _invoiceNumber.Orientation = Android.Widget.Orientation.Vertical;
            _invoiceNumber.LostFocus += (a, b) =>
            {
                ViewModel.SearchForDuplicateSupplierInvoice();
            };
            invoiceDetailsSection.Add(_invoiceNumber);

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
                .SetAutomationIdForView("TaxCalculationMethod");

            _taxCalculationMethod.DisplayPath = "Description";
            invoiceDetailsSection.Add(_taxCalculationMethod);

            _supplierInvoiceLines = new TableViewListSection(Context, AppStrings.SupplierInvoiceLines, true)
                .SetAutomationIdForAddButton("AddLineItem");

            // Row items must be SupplierInvoiceLineEntity, because the click handler casts e.Item
            // to that type before opening the line editor.
            _supplierInvoiceLines.GetItemViewType += (s, e) => e.ViewType = typeof(SupplierInvoiceLineListItemView);
            _supplierInvoiceLines.ItemClick += (s, e) => ViewModel.EditSupplierInvoiceLine((SupplierInvoiceLineEntity)e.Item);
            _supplierInvoiceLines.AddButtonText = AppStrings.AddNewSupplierInvoiceLine;
            _supplierInvoiceLines.AddButtonClick += (s, e) => ViewModel.AddNewSupplierInvoiceLine();
            _supplierInvoiceLines.NoItemsHint = AppStrings.NoSupplierInvoiceLines;
            tableView.Sections.Add(_supplierInvoiceLines);

            _totalItems = new TableViewListSection(Context, AppStrings.SupplierInvoiceTotals, true);
            // Totals have no add button or click handler; the rows only display the TotalItems
            // bound in OnBind.
            _totalItems.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
            tableView.Sections.Add(_totalItems);

            _supplierInvoiceNotes = new TableViewListSection(Context, AppStrings.SupplierInvoiceNotes, true)
                .SetAutomationIdForAddButton("AddNote");

            _supplierInvoiceNotes.GetItemViewType += (s, e) => e.ViewType = typeof(SupplierInvoiceNoteListItemView);
            // As with lines, note rows are cast to SupplierInvoiceNoteEntity when tapped.
            _supplierInvoiceNotes.ItemClick += (s, e) => ViewModel.EditSupplierInvoiceNote((SupplierInvoiceNoteEntity)e.Item);
            _supplierInvoiceNotes.AddButtonText = AppStrings.AddNewSupplierInvoiceNote;
            _supplierInvoiceNotes.AddButtonClick += (s, e) => ViewModel.AddNewSupplierInvoiceNote();
            _supplierInvoiceNotes.NoItemsHint = AppStrings.NoSupplierInvoiceNotes;
            tableView.Sections.Add(_supplierInvoiceNotes);

            TableViewSection auditInformation = new TableViewSection(Context, AppStrings.AuditInformation);
            tableView.Sections.Add(auditInformation);

            // Paired with the check in OnBind. When the feature is unavailable, _createdBy stays
            // null and the audit section holds only the created-on row.
            if (_featureAccessService.IsStaffActivityHistoryAvailable())
            {
                _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy).SetAutomationIdForView("EnteredBy");
                _createdBy.IsEnabled = false;
                auditInformation.Add(_createdBy);
            }

            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn).SetAutomationIdForView("EnteredOn");
            _createdOn.IsEnabled = false;
            auditInformation.Add(_createdOn);
        }

        /// <summary>
        /// Rebuilds both button lists on each call. With AllowSave true, the left side holds Cancel
        /// and the right holds Save, then Approve if allowed, then Options. With AllowSave false,
        /// the left side holds Back only when the workspace has at least one view and is otherwise
        /// empty, and the right holds Approve if allowed, then Options.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            var rightViews = new List<ToolBarButton>();
            var leftViews = new List<ToolBarButton>();

            if (ViewModel.AllowSave)
            {
                var saveButton = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, () => ViewModel.Save())
                    .SetAutomationIdForView("Save");

                rightViews.Add(saveButton);
            }
            else if (Workspace.Views.Length > 0)
            {
                leftViews.Add(new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.CloseView(TransitionAnimation.Slide))
                    .SetAutomationIdForView("Back"));
            }

            if (ViewModel.AllowApprove)
            {
                var approveButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.ApproveSupplierInvoice, () => ViewModel.Approve())
                    .SetAutomationIdForView("Approve");

                rightViews.Add(approveButton);
            }

            var optionsButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions())
                .SetAutomationIdForView("Options");
            rightViews.Add(optionsButton);

            if (ViewModel.AllowSave)
            {
                var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel())
                    .SetAutomationIdForView("Cancel");

                leftViews.Add(cancelButton);
            }

            ToolBar.RightViews = rightViews;
            ToolBar.LeftViews = leftViews;
        }

        /// <summary>
        /// Only phones change the title here. On a phone every toolbar binding is cleared and the
        /// title blanked; in landscape the title is then bound to FullInvoiceNumberFallbackCaption,
        /// and in portrait it stays empty.
        /// </summary>
        private void UpdateToolBarTitle()
        {
            if (DeviceType != DeviceType.Phone)
            {
                return;
            }
            ToolBar.LegacyBindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
            {
                ToolBar.LegacyBindings.Add("Title", ViewModel, "SupplierInvoice.FullInvoiceNumberFallbackCaption", LegacyBindingMode.OneWay);
            }
        }

        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // Scans rows across sections in display order and takes the first ListItemView that
            // reports HasErrors; OfType skips rows of other types.
            var firstItemWithErrors = TableView.Sections
                .SelectMany(section => section.Items)
                .OfType<ListItemView>()
                .Where(item => item.HasErrors)
                .FirstOrDefault();

            // When no row reports errors there is nothing to scroll to, and focus is left as it
            // was.
            if (firstItemWithErrors == null)
            {
                return;
            }

            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(firstItemWithErrors);
        }

        private void ViewModel_Saved(object sender, EventArgs e)
        {
            // Rebuilt so the toolbar reflects AllowSave and AllowApprove as they stand after the
            // save.
            UpdateToolBarButtons();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // After the size changes, the phone title is chosen again for the current orientation.
            UpdateToolBarTitle();
        }

        /// <summary>
        /// Closes the supplier picker first, then asks the view model to add a supplier.
        /// supplierName is the typed search text when called from the search-text button, and null
        /// when called from the plain add buttons.
        /// </summary>
        void CreateSupplier(string supplierName = null)
        {
            _supplier.PopFromWorkspace(false);
            ViewModel.AddNewSupplier(supplierName);
        }
    }
}
