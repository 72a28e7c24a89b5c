/*
 * Builds the Android detail screen for a purchase order and ties its controls to the view model's
 * PurchaseOrder. InitializeTableView creates every control and section and stores them in fields.
 * The constructor then calls OnBind, which reads those fields, so it relies on them already being
 * filled. Most editable controls pair a value binding with an IsEnabled binding to
 * PurchaseOrder.CanUpdate, so they lock together when the order can no longer be changed. Toolbar
 * buttons are rebuilt from view model flags on bind, on toolbar setup and after each save. The
 * phone title is re-evaluated on every size change.
 */
using System;
using System.Linq;
using Android.Widget;
using JalneTia.Common.Configuration;
using JalneTia.Common.Configuration.Features;
using JalneTia.Common.Helpers;
using JalneTia.Common.Reflection;
using JalneTia.Entities.Purchases;
using JalneTia.Framework.Controls;
using JalneTia.Framework.Controls.Forms;

namespace JalneTia
{
    public class PurchaseOrderDetailView : ToolBarTableView<PurchaseOrderDetailViewModel>
    {
        /// <summary>
        /// Controls created in InitializeTableView and kept as fields so OnBind can attach bindings
        /// to them afterwards.
        /// </summary>
        private ListLabelledTextView _purchaseOrderNumber;
        private ListLabelledTextView _status;
        private ListSearchablePickList _supplier;
        private ListDatePicker _date;
        private ListDatePicker _deliveryDate;
        private ListLabelledEditText _customerRef;
        private ListPickList _documentFormat;
        private IMultilineTextEditor _description;
        private ListButton _setDeliveryAddress;
        private ListLabelledEditText _deliveryAddress;
        private ListLabelledEditText _deliveryInstructions;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _purchaseOrderLines;
        private TableViewListSection _totalItems;
        private TableViewListSection _purchaseOrderNotes;
        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;
        /// <summary>
        /// Header card with two badges, a title, two detail rows and four contact buttons; it is
        /// hidden and left unbound for new orders.
        /// </summary>
        private DetailOverviewControl _overviewControl;

        public override bool IsCacheable => true;

        public PurchaseOrderDetailView(MainActivity mainActivity, PurchaseOrderDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // OnUnbind removes the two handlers added in OnBind; running OnBind again without
            // OnUnbind would subscribe them twice, and each event would then fire its handler
            // twice.
            OnBind();
        }

        protected override void OnBind()
        {
            // Paired with the unsubscribes in OnUnbind.
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.Saved += ViewModel_Saved;

            UpdateToolBarTitle();
            UpdateToolBarButtons();

            BindDetailOverview();

            // Number and status are read-only labels and get no IsEnabled binding.
            _purchaseOrderNumber.Bindings.Add("Text", ViewModel, "PurchaseOrder.PurchaseOrderNumber");
            _status.Bindings.Add("Text", ViewModel, "PurchaseOrder.StatusCaption");
            _supplier.Bindings.Add("SelectedItem", ViewModel, "PurchaseOrder.Supplier");
            _supplier.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
            _supplier.Bindings.Add("IsAddButtonVisible", ViewModel, "PurchaseOrder.CanUpdate");
            _date.Bindings.Add("Value", ViewModel, "PurchaseOrder.PurchaseOrderDate");
            _date.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
            _deliveryDate.Bindings.Add("Value", ViewModel, "PurchaseOrder.DeliveryDate");
            _deliveryDate.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
            _customerRef.Bindings.Add("Text", ViewModel, "PurchaseOrder.CustomerRef");
            _customerRef.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
            // Set once from the current staff member's role rather than bound, so the add button
            // does not follow later role changes.
            _documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
            _documentFormat.Bindings.Add("SelectedItem", ViewModel, "PurchaseOrder.DocumentFormat");
            _documentFormat.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
            // The source is the PurchaseOrder object itself rather than a path through the view
            // model, and the property name comes from the feature toggle.
            _description.Bindings.Add("Text", ViewModel.PurchaseOrder, GetPurchaseOrderDescriptionBinding());
            _description.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
            // The tax method list is assigned once from the view model rather than bound; only the
            // selection is bound.
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel, "PurchaseOrder.TaxCalculationMethod");
            _taxCalculationMethod.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");

            _purchaseOrderLines.Bindings.Add("ItemsSource", ViewModel, "PurchaseOrder.PurchaseOrderLines", BindingMode.TwoWay);
            _purchaseOrderLines.Bindings.Add("IsAddButtonVisible", ViewModel, "PurchaseOrder.CanUpdate");
            // The inverted converter shows the empty hint only when the order cannot be updated.
            // For example, CanUpdate false gives a visible hint and a hidden add button; CanUpdate
            // true gives the reverse.
            _purchaseOrderLines.Bindings.Add("IsNoItemsHintVisible", ViewModel, "PurchaseOrder.CanUpdate", BindingMode.TwoWay, new InvertedBooleanConverter());
            _totalItems.Bindings.Add("ItemsSource", ViewModel, "PurchaseOrder.TotalItems", BindingMode.TwoWay);

            _setDeliveryAddress.Bindings.Add("IsVisible", ViewModel, "PurchaseOrder.CanUpdate");
            _deliveryAddress.Bindings.Add("Text", ViewModel, "PurchaseOrder.DeliveryAddress");
            _deliveryAddress.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");
            _deliveryInstructions.Bindings.Add("Text", ViewModel, "PurchaseOrder.DeliveryInstructions");
            _deliveryInstructions.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrder.CanUpdate");

            _purchaseOrderNotes.Bindings.Add("ItemsSource", ViewModel, "PurchaseOrder.PurchaseOrderNotes", BindingMode.TwoWay);
            // Notes use CanUpdateNotes instead of CanUpdate, so whether notes can be added is
            // governed separately from the rest of the order.
            _purchaseOrderNotes.Bindings.Add("IsAddButtonVisible", ViewModel, "PurchaseOrder.CanUpdateNotes", BindingMode.TwoWay);
            _purchaseOrderNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel, "PurchaseOrder.CanUpdateNotes", BindingMode.TwoWay, new InvertedBooleanConverter());
            _createdBy.Bindings.Add("Text", ViewModel, "PurchaseOrder.CreatedBy");
            _createdOn.Bindings.Add("Text", ViewModel, "PurchaseOrder.CreatedOn", BindingMode.TwoWay, new DateTimeToStringTypeConverter());

            // After all bindings are attached, the rows are refreshed and the list returns to its
            // top.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Chooses the header's visibility and, for saved orders only, binds its badges, text rows
        /// and contact buttons.
        /// </summary>
        private void BindDetailOverview()
        {
            _overviewControl.Visibility = ViewModel.PurchaseOrder.EntityState == EntityState.New ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;

            // A new order gets no header bindings or tap handlers at all.
            if (ViewModel.PurchaseOrder.EntityState == EntityState.New)
            {
                return;
            }

            // The left badge has a fixed style and starts with empty text; the next binding fills
            // it with the order number.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.Bindings.Add("LeftBadgeText", ViewModel.PurchaseOrder, "PurchaseOrderNumber");
            // The right badge's style and text come from Status through the status-to-badge
            // converter.
            _overviewControl.Bindings.Add("RightBadgeProperties", ViewModel.PurchaseOrder, "Status", mode: BindingMode.TwoWay, new PurchaseOrderStatusToBadgePropertiesConverter());

            _overviewControl.Bindings.Add("MainTitle", ViewModel.PurchaseOrder, "SupplierContact");

            _overviewControl.Bindings.Add("FirstRowOfDetails", ViewModel.PurchaseOrder, "SupplierAddress");
            _overviewControl.Bindings.Add("SecondRowOfDetails", ViewModel.PurchaseOrder, "DeliveryDate", mode: BindingMode.TwoWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.DisplayLongDate));

            // Each contact button is disabled when its supplier field has no content. For example,
            // an empty SupplierEmail makes "has content" false, the inverted converter yields
            // true, and SecondButtonDisabled becomes true.
            _overviewControl.Bindings.Add("FirstButtonDisabled", ViewModel.PurchaseOrder, "SupplierAddress", mode: BindingMode.TwoWay, converter: new InvertedStringHasContentToBooleanTypeConverter());
            // Tap handlers are assigned rather than added, so each button has a single action.
            _overviewControl.FirstButtonTapped = () => ViewModel.NavigateToSupplier();
            _overviewControl.Bindings.Add("SecondButtonDisabled", ViewModel.PurchaseOrder, "SupplierEmail", mode: BindingMode.TwoWay, converter: new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => ViewModel.Email();
            _overviewControl.Bindings.Add("ThirdButtonDisabled", ViewModel.PurchaseOrder, "SupplierCallingPhoneNumber", mode: BindingMode.TwoWay, converter: new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => ViewModel.ShowCallingOptions();
            _overviewControl.Bindings.Add("FourthButtonDisabled", ViewModel.PurchaseOrder, "SupplierMobileNumber", mode: BindingMode.TwoWay, converter: new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FourthButtonTapped = () => ViewModel.ShowMessagingOptions();
        }

        /// <summary>
        /// Returns the PurchaseOrder property name that the description editor binds to:
        /// "Description" when the formatted-text feature is off, "FormattedDescription" when it is
        /// on.
        /// </summary>
        private string GetPurchaseOrderDescriptionBinding()
        {
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.UseFormattedTextForDescriptionFields))
            {
                return "Description";
            }

            return "FormattedDescription";
        }

        /// <summary>
        /// Detaches the view model handlers before the base unbind runs.
        /// </summary>
        protected override void OnUnbind()
        {
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            ViewModel.Saved -= ViewModel_Saved;

            base.OnUnbind();
        }

        /// <summary>
        /// Fills the toolbar through UpdateToolBarButtons, which writes to the ToolBar property.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// Adds sections in display order: overview header, order details, lines, totals, delivery
        /// details, notes, audit.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            var detailOverviewSection = new TableViewSection(Context);

            _overviewControl = new DetailOverviewControl(Context);
            // Each button gets an active image, a disabled image and a title. Their order matches
            // the First to Fourth bindings and tap handlers in BindDetailOverview.
            _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
            _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);

            detailOverviewSection.Add(_overviewControl);

            tableView.Sections.Add(detailOverviewSection);

            var purchaseOrderSection = new TableViewSection(Context, AppStrings.PurchaseOrderDetails);
            tableView.Sections.Add(purchaseOrderSection);

            _purchaseOrderNumber = new ListLabelledTextView(Context, AppStrings.PurchaseOrderNumber)
            {
                IsEnabled = false
            };
            purchaseOrderSection.Add(_purchaseOrderNumber);

            _status = new ListLabelledTextView(Context, AppStrings.PurchaseOrderStatus)
            {
                IsEnabled = false
            };
            purchaseOrderSection.Add(_status);

            // Supplier picker that searches on demand; each result row is drawn with
            // InvoiceSupplierListItemView.
            _supplier = new ListSearchablePickList(Context, AppStrings.Supplier)
            {
                DisplayPath = "SupplierName",
                Hint = AppStrings.Required,
                SearchHint = AppStrings.SearchForSupplier,
                NoItemsHint = AppStrings.SupplierNotFound,
                IsNoItemsHintVisible = true,
                IsMultiline = true,
                ListViewItemViewType = typeof(InvoiceSupplierListItemView)
            };
            // Awaits the view model search and hands the results to the callback only if the
            // control supplied one.
            _supplier.Search += async (s, e) =>
                e.Callback?.Invoke(await ViewModel.SearchForSupplier(e.SearchText));
            // Closes the picker before starting the add-supplier flow.
            _supplier.AddButtonClick += (s, e) =>
            {
                _supplier.PopFromWorkspace(false);
                ViewModel.AddNewSupplier();
            };
            purchaseOrderSection.Add(_supplier);

            _date = new ListDatePicker(Context, AppStrings.PurchaseOrderDate)
            {
                Hint = AppStrings.Required
            };
            purchaseOrderSection.Add(_date);

            _deliveryDate = new ListDatePicker(Context, AppStrings.DeliveryDate)
            {
                Hint = AppStrings.Required
            };
            purchaseOrderSection.Add(_deliveryDate);

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference)
            {
                Orientation = Orientation.Vertical
            };
            purchaseOrderSection.Add(_customerRef);

            // Items are read through a function each time they are needed. After an add, Refresh
            // is called only when AddNewDocumentFormat reports success.
            _documentFormat = new ListPickList(Context, AppStrings.DocumentFormat)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats,
                DisplayPath = "Description",
                AddButtonClick = async (sender, args) =>
                {
                    if (await ViewModel.AddNewDocumentFormat())
                    {
                        _documentFormat.Refresh();
                    }
                }
            };
            purchaseOrderSection.Add(_documentFormat);

            // The factory returns an IMultilineTextEditor; GetView gives the Android view that the
            // section can hold.
            _description = MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description);
            _description.Orientation = Orientation.Vertical;

            purchaseOrderSection.Add(_description.GetView());

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = "Description"
            };
            purchaseOrderSection.Add(_taxCalculationMethod);

            // Tapping a line casts the item to PurchaseOrderLineEntity. Any other item type in
            // ItemsSource would throw InvalidCastException.
            _purchaseOrderLines = new TableViewListSection(Context, AppStrings.PurchaseOrderLines, true);
            _purchaseOrderLines.GetItemViewType += (s, e) => e.ViewType = typeof(PurchaseOrderLineListItemView);
            _purchaseOrderLines.ItemClick += (s, e) => ViewModel.EditPurchaseOrderLine((PurchaseOrderLineEntity)e.Item);
            _purchaseOrderLines.AddButtonText = AppStrings.AddNewPurchaseOrderLine;
            _purchaseOrderLines.AddButtonClick += (s, e) => ViewModel.AddNewPurchaseOrderLine();
            _purchaseOrderLines.NoItemsHint = AppStrings.NoPurchaseOrderLines;
            tableView.Sections.Add(_purchaseOrderLines);

            // Totals have only a row view type and no click or add handlers, so they are
            // display-only.
            _totalItems = new TableViewListSection(Context, AppStrings.PurchaseOrderTotals, true);
            _totalItems.GetItemViewType += (sendr, eventArgs) => eventArgs.ViewType = typeof(TotalItemListItemView);

            tableView.Sections.Add(_totalItems);

            var deliveryDetailsSection = new TableViewSection(Context, AppStrings.DeliveryDetails);
            tableView.Sections.Add(deliveryDetailsSection);

            // Opens the delivery address options; OnBind shows this button only while the order
            // can be updated.
            _setDeliveryAddress = new ListButton(Context, SystemButtonType.Default, AppStrings.SetDeliveryAddress, () => ViewModel.ShowDeliveryAddressOptions());
            deliveryDetailsSection.Add(_setDeliveryAddress);

            _deliveryAddress = new ListLabelledEditText(Context, AppStrings.DeliveryAddress)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Address,
                Orientation = Orientation.Vertical
            };
            deliveryDetailsSection.Add(_deliveryAddress);

            _deliveryInstructions = new ListLabelledEditText(Context, AppStrings.DeliveryInstructions)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Address,
                Orientation = Orientation.Vertical
            };
            deliveryDetailsSection.Add(_deliveryInstructions);

            _purchaseOrderNotes = new TableViewListSection(Context, AppStrings.PurchaseOrderNotes, true);
            _purchaseOrderNotes.GetItemViewType += (s, e) => e.ViewType = typeof(PurchaseOrderNoteListItemView);
            _purchaseOrderNotes.ItemClick += (s, e) => ViewModel.EditPurchaseOrderNote((PurchaseOrderNoteEntity)e.Item);
            _purchaseOrderNotes.AddButtonText = AppStrings.AddNewPurchaseOrderNote;
            _purchaseOrderNotes.AddButtonClick += (s, e) => ViewModel.AddNewPurchaseOrderNote();
            _purchaseOrderNotes.NoItemsHint = AppStrings.NoPurchaseOrderNotes;
            tableView.Sections.Add(_purchaseOrderNotes);

            // Audit fields are disabled labels; CreatedOn is turned into text by a converter in
            // OnBind.
            var auditSection = new TableViewSection(Context, AppStrings.AuditInformation);
            tableView.Sections.Add(auditSection);
            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy) { IsEnabled = false };
            auditSection.Add(_createdBy);
            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn) { IsEnabled = false };
            auditSection.Add(_createdOn);
        }

        /// <summary>
        /// Rebuilds both toolbar sides from scratch. Save always comes first. Approve is added if
        /// AllowApprove. On tablets, Mark as Billed and Copy to Supplier Invoice follow their
        /// flags. The options button is always added, then Preview when paperless office is on. For
        /// example, a phone with AllowApprove true and the toggle on gets Save, Approve, Options,
        /// Preview.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            var rightButtons = new System.Collections.Generic.List<ToolBarButton>
            {
                new ToolBarButton(Context, SystemButtonType.Save, ViewModel.SaveCaption, () => ViewModel.Save())
            };
            if (ViewModel.AllowApprove)
            {
                rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.ApprovePurchaseOrder, ViewModel.Approve));
            }
            if (DeviceType == DeviceType.Tablet)
            {
                if (ViewModel.AllowMarkAsBilled)
                {
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.MarkAsBilled, ViewModel.MarkAsBilled));
                }
                if (ViewModel.AllowCopyToSupplierInvoice)
                {
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.CopyToSupplierInvoice, ViewModel.CopyToSupplierInvoice));
                }
            }
            rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Action, ViewModel.ShowOptions));

            if (FeatureToggleHelper.IsFeatureEnabled(Feature.PaperlessOffice))
            {
                // No print button if tablet and in mark as billed mode, the actions button will have print option in it.
                if (DeviceType != DeviceType.Tablet || !ViewModel.AllowMarkAsBilled)
                {
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.Print()));
                }
            }

            // New lists replace the old ones, so calling this again after a save drops buttons
            // whose flags have turned false.
            ToolBar.RightViews = rightButtons;
            ToolBar.LeftViews = new System.Collections.Generic.List<ToolBarButton>
            {
                new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel)
            };
        }

        /// <summary>
        /// Only phones get a title: the toolbar's bindings and title are cleared, then the title is
        /// bound again only in portrait. Landscape phones end up with no title, and tablets are
        /// left untouched.
        /// </summary>
        private void UpdateToolBarTitle()
        {
            if (DeviceType != DeviceType.Phone)
            {
                return;
            }

            // Clears every toolbar binding, not just Title, so repeated calls from OnSizeChanged
            // don't stack bindings.
            ToolBar.Bindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait)
            {
                ToolBar.Bindings.Add("Title", ViewModel, "PurchaseOrder.PurchaseOrderNumberAndStatusCaption", BindingMode.TwoWay);
            }
        }

        /// <summary>
        /// Finds the first ListItemView with HasErrors, walking sections and then their items in
        /// order. If there is none, it does nothing. Otherwise it clears focus and scrolls smoothly
        /// to that item.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            var firstItemInError = TableView.Sections
                .SelectMany(section => section.Items)
                .OfType<ListItemView>()
                .Where(item => item.HasErrors)
                .FirstOrDefault();

            if (firstItemInError == null)
            {
                return;
            }

            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(firstItemInError);
        }

        /// <summary>
        /// Rebuilds the buttons so they reflect the view model's flags after saving.
        /// </summary>
        private void ViewModel_Saved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// A size change, such as rotation, reapplies the phone and portrait title rule.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        /// <summary>
        /// Screen data is sent before the base show runs.
        /// </summary>
        protected override void OnShow()
        {
            ViewModel.SendScreenData();

            base.OnShow();
        }
    }
}
