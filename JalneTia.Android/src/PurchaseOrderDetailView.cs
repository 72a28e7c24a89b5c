/*
 * Builds and binds the Android detail screen for one purchase order, shown as a table view under a
 * toolbar. InitializeTableView creates the controls and sections in display order and keeps them
 * in fields. OnBind, called from the constructor, then wires those fields to the view model, and
 * most editors get their enabled state from PurchaseOrder.CanUpdate. The toolbar buttons and the
 * phone title are rebuilt from view model flags and device state, both on save and on size change.
 * A validation failure scrolls to the first item with errors, and OnUnbind detaches the two view
 * model handlers that OnBind attached.
 */
using Android.Content;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.TextAssistant.Enums;

namespace JalneTia;

/// <summary>
/// Every control field below is null until InitializeTableView assigns it, and OnBind dereferences
/// them without null checks.
/// </summary>
public class PurchaseOrderDetailView : ToolBarTableView<PurchaseOrderDetailViewModel>
{
    /// <summary>
    /// Resolved in InitializeServices. InitializeTableView and OnBind both ask it whether staff
    /// activity history is available.
    /// </summary>
    private IFeatureAccessService? _featureAccessService;
    private ListLabelledTextView? _purchaseOrderNumber;
    private ListLabelledTextView? _status;
    private ListSearchablePickListV2? _supplier;
    private ListDatePicker? _date;
    private ListDatePicker? _deliveryDate;
    private ListLabelledEditText? _customerRef;
    private ListPickList? _documentFormat;
    private IMultilineTextEditor? _description;
    private ListButton? _setDeliveryAddress;
    private ListLabelledEditText? _deliveryAddress;
    private ListLabelledEditText? _deliveryInstructions;
    private ListPickList? _taxCalculationMethod;
    private TableViewListSection? _purchaseOrderLines;
    private TableViewListSection? _totalItems;
    private TableViewListSection? _purchaseOrderNotes;
    /// <summary>
    /// Created only when staff activity history is available, so otherwise it stays null; OnBind
    /// repeats the same check before binding it.
    /// </summary>
    private ListLabelledTextView? _createdBy;
    private ListLabelledTextView? _createdOn;
    /// <summary>
    /// Header card at the top of the table; BindDetailOverview hides it when the order's
    /// EntityState is Added.
    /// </summary>
    private DetailOverviewControl? _overviewControl;

    public PurchaseOrderDetailView(MainActivity mainActivity, PurchaseOrderDetailViewModel viewModel)
        : base(mainActivity, viewModel)
    {
        // OnBind reads fields assigned in InitializeTableView and InitializeServices, so both must
        // have run before this call, which comes after the base constructor returns.
        OnBind();
    }

    protected override void InitializeServices()
    {
        // Base services are set up first, then the feature access service used by the audit
        // section.
        base.InitializeServices();
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();
    }

    protected override void OnBind()
    {
        // Attached here and detached in OnUnbind; the two must stay paired so repeated bind cycles
        // don't stack handlers on the view model.
        ViewModel.ValidationFailed += ViewModel_ValidationFailed;
        ViewModel.Saved += ViewModel_Saved;
        // Title and buttons are set before the field bindings; the title only changes on phone
        // devices.
        UpdateToolBarTitle();
        UpdateToolBarButtons();

        BindDetailOverview();

        // Most bindings take the ViewModel as source with a path starting at PurchaseOrder; the
        // description and overview bindings instead take ViewModel.PurchaseOrder itself as source.
        _purchaseOrderNumber.LegacyBindings.Add("Text", ViewModel, "PurchaseOrder.PurchaseOrderNumber");
        _status.LegacyBindings.Add("Text", ViewModel, "PurchaseOrder.StatusCaption");
        // The supplier's enabled state and add button visibility both follow CanUpdate.
        _supplier.LegacyBindings.Add("SelectedItem", ViewModel, "PurchaseOrder.Supplier");
        _supplier.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
        _supplier.LegacyBindings.Add("IsAddButtonVisible", ViewModel, "PurchaseOrder.CanUpdate");
        _date.LegacyBindings.Add("Value", ViewModel, "PurchaseOrder.PurchaseOrderDate");
        _date.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
        _deliveryDate.LegacyBindings.Add("Value", ViewModel, "PurchaseOrder.DeliveryDate");
        _deliveryDate.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
        _customerRef.LegacyBindings.Add("Text", ViewModel, "PurchaseOrder.CustomerRef");
        _customerRef.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
        // Visibility of the document format add button comes from the staff member's role rather
        // than CanUpdate, and it is set once instead of bound.
        _documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
        _documentFormat.LegacyBindings.Add("SelectedItem", ViewModel, "PurchaseOrder.DocumentFormat");
        _documentFormat.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
        // Source is the PurchaseOrder instance present at bind time, with FormattedDescription as
        // path.
        _description.LegacyBindings.Add("Text", ViewModel.PurchaseOrder, "FormattedDescription");
        _description.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");

        // The tax methods are assigned once as a fixed list; only the selection is bound.
        _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
        _taxCalculationMethod.LegacyBindings.Add("SelectedItem", ViewModel, "PurchaseOrder.TaxCalculationMethod");
        _taxCalculationMethod.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");

        // Add button and empty-list hint are both driven by CanUpdate, the hint through an
        // inverting converter: with CanUpdate true the add button shows and the hint is hidden,
        // with false it is the other way round.
        _purchaseOrderLines.LegacyBindings.Add("ItemsSource", ViewModel, "PurchaseOrder.PurchaseOrderLines", LegacyBindingMode.OneWayToSource);
        _purchaseOrderLines.LegacyBindings.Add("IsAddButtonVisible", ViewModel, "PurchaseOrder.CanUpdate");
        _purchaseOrderLines.LegacyBindings.Add("IsNoItemsHintVisible", ViewModel, "PurchaseOrder.CanUpdate", LegacyBindingMode.OneWayToSource, new InvertedBooleanConverter());

        _totalItems.LegacyBindings.Add("ItemsSource", ViewModel, "PurchaseOrder.TotalItems", LegacyBindingMode.OneWayToSource);

        _setDeliveryAddress.LegacyBindings.Add("IsVisible", ViewModel, "PurchaseOrder.CanUpdate");
        _deliveryAddress.LegacyBindings.Add("Text", ViewModel, "PurchaseOrder.DeliveryAddress");
        _deliveryAddress.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
        _deliveryInstructions.LegacyBindings.Add("Text", ViewModel, "PurchaseOrder.DeliveryInstructions");
        _deliveryInstructions.LegacyBindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");

        _purchaseOrderNotes.LegacyBindings.Add("ItemsSource", ViewModel, "PurchaseOrder.PurchaseOrderNotes", LegacyBindingMode.OneWayToSource);
        // Notes use CanUpdateNotes instead of CanUpdate, so adding notes follows its own rule,
        // separate from the order fields.
        _purchaseOrderNotes.LegacyBindings.Add("IsAddButtonVisible", ViewModel, "PurchaseOrder.CanUpdateNotes", LegacyBindingMode.OneWayToSource);
        _purchaseOrderNotes.LegacyBindings.Add("IsNoItemsHintVisible", ViewModel, "PurchaseOrder.CanUpdateNotes", LegacyBindingMode.OneWayToSource, new InvertedBooleanConverter());

        // Must match the check in InitializeTableView; _createdBy exists only when this returns
        // true, so binding without the check would dereference null.
        if (_featureAccessService.IsStaffActivityHistoryAvailable())
        {
            _createdBy.LegacyBindings.Add("Text", ViewModel, "PurchaseOrder.CreatedBy");
        }
        // The creation date is shown as text through DateTimeToStringTypeConverter with its
        // default format.
        _createdOn.LegacyBindings.Add("Text", ViewModel, "PurchaseOrder.CreatedOn", LegacyBindingMode.OneWayToSource, new DateTimeToStringTypeConverter());

        // Once all bindings are added, the table is told its items changed and is scrolled to the
        // first row.
        TableView.NotifyItemsChanged();
        TableView.ScrollToTop();
    }

    private void BindDetailOverview()
    {
        // For an Added order the overview is hidden, and none of its bindings or button handlers
        // are set up.
        _overviewControl!.Visibility = ViewModel.PurchaseOrder.EntityState == EntityState.Added ? ViewStates.Gone : ViewStates.Visible;

        if (ViewModel.PurchaseOrder.EntityState == EntityState.Added)
        {
            return;
        }

        // The left badge starts with an empty string as its text; the PurchaseOrderNumber binding
        // below supplies the text.
        _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
        _overviewControl.LegacyBindings.Add("LeftBadgeText", ViewModel.PurchaseOrder, "PurchaseOrderNumber");
        _overviewControl.LegacyBindings.Add("RightBadgeProperties", ViewModel.PurchaseOrder, "Status",
            LegacyBindingMode.OneWayToSource, new PurchaseOrderStatusToBadgePropertiesConverter());

        // The title and the two detail rows show the supplier contact, the supplier address and
        // the delivery date in short format.
        _overviewControl.LegacyBindings.Add("MainTitle", ViewModel.PurchaseOrder, "SupplierContact");
        _overviewControl.LegacyBindings.Add("FirstRowOfDetails", ViewModel.PurchaseOrder, "SupplierAddress");
        _overviewControl.LegacyBindings.Add("SecondRowOfDetails", ViewModel.PurchaseOrder, "DeliveryDate",
            LegacyBindingMode.OneWayToSource, new DateTimeToStringTypeConverter(format: DateTimeFormat.Short));

        // The Disabled flag of each of the four buttons is bound to one supplier field through
        // InvertedStringHasContentToBooleanTypeConverter, and each tap handler calls the matching
        // view model action.
        _overviewControl.LegacyBindings.Add("FirstButtonDisabled", ViewModel.PurchaseOrder, "SupplierAddress",
            LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());
        _overviewControl.FirstButtonTapped = () => ViewModel.NavigateToSupplier();

        _overviewControl.LegacyBindings.Add("SecondButtonDisabled", ViewModel.PurchaseOrder, "SupplierEmail",
            LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());
        _overviewControl.SecondButtonTapped = () => ViewModel.Email();

        _overviewControl.LegacyBindings.Add("ThirdButtonDisabled", ViewModel.PurchaseOrder, "SupplierCallingPhoneNumber",
            LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());
        _overviewControl.ThirdButtonTapped = () => ViewModel.ShowCallingOptions();

        _overviewControl.LegacyBindings.Add("FourthButtonDisabled", ViewModel.PurchaseOrder, "SupplierMobileNumber",
            LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());
        _overviewControl.FourthButtonTapped = () => ViewModel.ShowMessagingOptions();
    }

    protected override void OnUnbind()
    {
        // Removes the handlers attached in OnBind before the base unbind runs.
        ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
        ViewModel.Saved -= ViewModel_Saved;
        base.OnUnbind();
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        // The toolBar argument is unused; UpdateToolBarButtons works on the ToolBar property.
        UpdateToolBarButtons();
    }

    protected override void InitializeTableView(TableView tableView)
    {
        // Sections are added in display order: overview, details, lines, totals, delivery, notes
        // and audit. ViewModel_ValidationFailed searches them in this same order.
        TableViewSection overviewSection = new TableViewSection(Context!);
        _overviewControl = new DetailOverviewControl(Context!);
        // Each overview button gets two icons, an active one and a disabled one, plus a caption.
        _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
        _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
        _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
        _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
        overviewSection.Add(_overviewControl);
        tableView.Sections.Add(overviewSection);

        TableViewSection detailSection = new TableViewSection(Context!, AppStrings.PurchaseOrderDetails);
        tableView.Sections.Add(detailSection);

        _purchaseOrderNumber = new ListLabelledTextView(Context!, AppStrings.PurchaseOrderNumber)
            .SetAutomationIdForView("OrderNumber");
        // Number and status are display-only rows and this view never enables them.
        _purchaseOrderNumber.IsEnabled = false;
        detailSection.Add(_purchaseOrderNumber);

        _status = new ListLabelledTextView(Context!, AppStrings.PurchaseOrderStatus)
            .SetAutomationIdForView("Status");
        _status.IsEnabled = false;
        detailSection.Add(_status);

        _supplier = new ListSearchablePickListV2(Context!, AppStrings.Supplier)
            .SetAutomationIdForView("Supplier");
        _supplier.DisplayPath = "SupplierName";
        _supplier.Hint = AppStrings.Required;
        _supplier.SearchHint = AppStrings.SearchForSupplier;
        _supplier.NoItemsHint = AppStrings.SupplierNotFound;
        _supplier.IsNoItemsHintVisible = true;
        _supplier.IsMultiline = true;
        _supplier.ListViewItemViewType = typeof(InvoiceSupplierListItemView);
        // The picker raises Search with a callback. Suppliers are fetched from the view model only
        // when a callback is supplied, and the result is handed back through it.
        _supplier.Search += async (s, e) =>
        {
            if (e.Callback is {} cb)
            {
                var options = await ViewModel.SearchForSupplier(e.SearchText)!;
                cb(options);
            }
        };
        // The add button and the none-exist button call AddNewSupplier without a name, while the
        // search-text button passes its event argument as the name.
        _supplier.AddButtonClick += (s, e) => AddNewSupplier();
        _supplier.IsNoneExistVisible = true;
        _supplier.NoneExistTitle = AppStrings.SupplierSearchNoneExistTitle;
        _supplier.NoneExistSubtext = AppStrings.SupplierSearchNoneExistSubtext;

        // These add-supplier options are configured only if CanUpdate is true when the table is
        // built; later changes to CanUpdate only reach the bound IsEnabled and IsAddButtonVisible.
        if (ViewModel.PurchaseOrder.CanUpdate)
        {
            _supplier.AddButtonType = SystemButtonType.Primary;
            _supplier.AddButtonText = AppStrings.SupplierSearchAddButton;
            _supplier.NoneExistAddButtonText = AppStrings.SupplierSearchNoneExistAddButton;
            _supplier.NoneExistAddButtonTap += (s, e) => AddNewSupplier();
            _supplier.IsButtonWithSearchTextVisible = true;
            _supplier.ButtonWithSearchTextCaption = AppStrings.SupplierSearchAddButtonWithText;
            _supplier.ButtonWithSearchTextClick += (s, e) => AddNewSupplier(e);
        }

        detailSection.Add(_supplier);

        _date = new ListDatePicker(Context!, AppStrings.PurchaseOrderDate)
            .SetAutomationIdForView("OrderDate");
        _date.Hint = AppStrings.Required;
        detailSection.Add(_date);

        _deliveryDate = new ListDatePicker(Context!, AppStrings.DeliveryDate)
            .SetAutomationIdForView("DeliveryDate");
        _deliveryDate.Hint = AppStrings.Required;
        detailSection.Add(_deliveryDate);

        _customerRef = new ListLabelledEditText(Context!, AppStrings.CustomerReference)
            .SetAutomationIdForView("Reference");
        _customerRef.Orientation = Orientation.Vertical;
        detailSection.Add(_customerRef);

        _documentFormat = new ListPickList(Context!, AppStrings.DocumentFormat)
            .SetAutomationIdForView("DocumentTheme");
        // Items come from a function over the active document formats, so Refresh can pick up a
        // format added after the table was built.
        _documentFormat.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats;
        _documentFormat.DisplayPath = "Description";
        // Refresh runs only when AddNewDocumentFormat returns true; a false result leaves the list
        // as it was.
        _documentFormat.AddButtonClick = async (sender, args) =>
        {
            if (await ViewModel.AddNewDocumentFormat())
            {
                _documentFormat.Refresh();
            }
        };

        detailSection.Add(_documentFormat);

        _description = new ListLabelledRichTextEditor(Context!, AppStrings.Description)
            .SetAutomationIdForView("Description");
        // The text assistant for this editor is given the purchase order entity type and the
        // description task context.
        _description.TextAssistantEntityType = EntityType.PurchaseOrder;
        _description.TextAssistantTaskContext = TaskContext.Description;
        _description.Orientation = Orientation.Vertical;

        // The editor is held through an interface, so its Android view is fetched with GetView
        // before it is added to the section.
        detailSection.Add(_description.GetView());

        _taxCalculationMethod = new ListPickList(Context!, AppStrings.TaxCalculationMethodId)
            .SetAutomationIdForView("TaxCalculationMethod");
        _taxCalculationMethod.DisplayPath = "Description";
        detailSection.Add(_taxCalculationMethod);

        _purchaseOrderLines = new TableViewListSection(Context!, AppStrings.PurchaseOrderLines, true)
            .SetAutomationIdForAddButton("AddLineItem");
        // Tapping a line casts the item to PurchaseOrderLineEntity and hands it to the view model
        // for editing; the add button asks the view model for a new line.
        _purchaseOrderLines.GetItemViewType += (s, e) => e.ViewType = typeof(PurchaseOrderLineListItemView);
        _purchaseOrderLines.ItemClick += (s, e) => ViewModel.EditPurchaseOrderLine((PurchaseOrderLineEntity)e.Item!);
        _purchaseOrderLines.AddButtonText = AppStrings.AddNewPurchaseOrderLine;
        _purchaseOrderLines.AddButtonClick += (s, e) => ViewModel.AddNewPurchaseOrderLine();
        _purchaseOrderLines.NoItemsHint = AppStrings.NoPurchaseOrderLines;
        tableView.Sections.Add(_purchaseOrderLines);

        // Totals has no click or add handlers; its items come only from the TotalItems binding.
        _totalItems = new TableViewListSection(Context!, AppStrings.PurchaseOrderTotals, true);
        _totalItems.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
        tableView.Sections.Add(_totalItems);

        TableViewSection deliveryDetailsSection = new TableViewSection(Context!, AppStrings.DeliveryDetails);
        tableView.Sections.Add(deliveryDetailsSection);

        // Its visibility is bound to CanUpdate in OnBind; a tap asks the view model for delivery
        // address options.
        _setDeliveryAddress = new ListButton(Context!, SystemButtonType.Default, AppStrings.SetDeliveryAddress, () => ViewModel.ShowDeliveryAddressOptions())
            .SetAutomationIdForView("SetDeliveryAddress");
        deliveryDetailsSection.Add(_setDeliveryAddress);

        _deliveryAddress = new ListLabelledEditText(Context!, AppStrings.DeliveryAddress)
            .SetAutomationIdForView("DeliveryAddress");
        _deliveryAddress.IsMultiline = true;
        _deliveryAddress.EntrySize = MultilineEntrySize.Large;
        _deliveryAddress.Orientation = Orientation.Vertical;
        deliveryDetailsSection.Add(_deliveryAddress);

        _deliveryInstructions = new ListLabelledEditText(Context!, AppStrings.DeliveryInstructions)
            .SetAutomationIdForView("DeliveryInstructions");
        _deliveryInstructions.IsMultiline = true;
        _deliveryInstructions.EntrySize = MultilineEntrySize.Large;
        _deliveryInstructions.Orientation = Orientation.Vertical;

        deliveryDetailsSection.Add(_deliveryInstructions);

        _purchaseOrderNotes = new TableViewListSection(Context!, AppStrings.PurchaseOrderNotes, true)
            .SetAutomationIdForAddButton("AddNote");
        _purchaseOrderNotes.GetItemViewType += (s, e) => e.ViewType = typeof(PurchaseOrderNoteListItemView);
        // Same pattern as the lines section, with items cast to PurchaseOrderNoteEntity.
        _purchaseOrderNotes.ItemClick += (s, e) => ViewModel.EditPurchaseOrderNote((PurchaseOrderNoteEntity)e.Item!);
        _purchaseOrderNotes.AddButtonText = AppStrings.AddNewPurchaseOrderNote;
        _purchaseOrderNotes.AddButtonClick += (s, e) => ViewModel.AddNewPurchaseOrderNote();
        _purchaseOrderNotes.NoItemsHint = AppStrings.NoPurchaseOrderNotes;
        tableView.Sections.Add(_purchaseOrderNotes);

        TableViewSection auditInformationSection = new TableViewSection(Context!, AppStrings.AuditInformation);
        tableView.Sections.Add(auditInformationSection);

        // Same feature check as in OnBind; when it is false, _createdBy is never created and the
        // audit section holds only the entry date.
        if (_featureAccessService.IsStaffActivityHistoryAvailable())
        {
            _createdBy = new ListLabelledTextView(Context!, AppStrings.EnteredBy)
                .SetAutomationIdForView("EnteredBy");
            _createdBy.IsEnabled = false;
            auditInformationSection.Add(_createdBy);
        }

        _createdOn = new ListLabelledTextView(Context!, AppStrings.EnteredOn)
            .SetAutomationIdForView("EnteredOn");
        _createdOn.IsEnabled = false;
        auditInformationSection.Add(_createdOn);
    }

    private void UpdateToolBarButtons()
    {
        // Buttons are rebuilt from scratch on each call and shown in list order. Save always comes
        // first, Approve follows when allowed, and on phones Mark As Billed and Copy To Supplier
        // Invoice come next. Options is always present.
        List<ToolBarButton?> rightViews = new List<ToolBarButton?>
        {
            new ToolBarButton(Context!, SystemButtonType.Save, AppStrings.Save, ViewModel.Save)
                .SetAutomationIdForView("Save"),
        };

        if (ViewModel.AllowApprove)
        {
            rightViews.Add(new ToolBarButton(Context!, SystemButtonType.Success, AppStrings.ApprovePurchaseOrder, ViewModel.Approve)
                .SetAutomationIdForView("Approve"));
        }

        if (DeviceType == DeviceType.Phone)
        {
            if (ViewModel.AllowMarkAsBilled)
            {
                rightViews.Add(new ToolBarButton(Context!, SystemButtonType.Success, AppStrings.MarkAsBilled, ViewModel.MarkAsBilled)
                    .SetAutomationIdForView("MarkAsBilled"));
            }

            if (ViewModel.AllowCopyToSupplierInvoice)
            {
                rightViews.Add(new ToolBarButton(Context!, SystemButtonType.Success, AppStrings.CopyToSupplierInvoice, ViewModel.CopyToSupplierInvoice)
                    .SetAutomationIdForView("CopyToBill"));
            }
        }

        rightViews.Add(new ToolBarButton(Context!, SystemButtonType.Action, ViewModel.ShowOptions)
            .SetAutomationIdForView("Options"));

        // Preview is left out only on a phone whose view model allows Mark As Billed. Example: on
        // a phone with AllowMarkAsBilled true and the other flags false, the right side is Save,
        // Mark As Billed, Options; on any other device type with the same flags it is Save,
        // Options, Preview.
        if (DeviceType != DeviceType.Phone || !ViewModel.AllowMarkAsBilled)
        {
            rightViews.Add(new ToolBarButton(Context!, SystemButtonType.Preview, ViewModel.Print)
                .SetAutomationIdForView("Preview"));
        }

        ToolBar.RightViews = rightViews;

        // The left side always holds just the Cancel button.
        ToolBar.LeftViews = new List<ToolBarButton?>
        {
            new ToolBarButton(Context!, SystemButtonType.Cancel, ViewModel.Cancel)
                .SetAutomationIdForView("Cancel"),
        };
    }

    private void UpdateToolBarTitle()
    {
        // On devices other than phones the toolbar title is left untouched.
        if (DeviceType != DeviceType.Phone)
        {
            return;
        }

        // Clearing the toolbar bindings and the title first keeps repeated calls from piling up
        // Title bindings, and leaves a landscape phone with no title.
        ToolBar.LegacyBindings.Clear();
        ToolBar.Title = null;

        // Only in portrait is the title bound to the order's combined number and status caption.
        if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait)
        {
            ToolBar.LegacyBindings.Add("Title", ViewModel, "PurchaseOrder.PurchaseOrderNumberAndStatusCaption", LegacyBindingMode.OneWayToSource);
        }
    }

    private void ViewModel_ValidationFailed(object? sender, EventArgs e)
    {
        // Flattens the items of all sections in display order and picks the first ListItemView
        // reporting errors; if none does, nothing happens.
        if (TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>()
                .FirstOrDefault(item => item.HasErrors) is { } itemWithFirstValidationError)
        {
            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(itemWithFirstValidationError);
        }
    }

    private void ViewModel_Saved(object? sender, EventArgs e)
    {
        // The toolbar buttons depend on view model flags, so they are rebuilt after each save to
        // match the flags at that point.
        UpdateToolBarButtons();
    }

    protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
    {
        base.OnSizeChanged(w, h, oldw, oldh);
        // A size change can come with an orientation change, so the phone title is worked out
        // again after the base handling.
        UpdateToolBarTitle();
    }

    private void AddNewSupplier(string? supplierName = null)
    {
        // The supplier picker is popped from the workspace before the view model starts adding a
        // supplier; supplierName is null for the plain add buttons and the event argument for the
        // search-text button.
        _supplier!.PopFromWorkspace(false);
        ViewModel.AddNewSupplier(supplierName);
    }
}
