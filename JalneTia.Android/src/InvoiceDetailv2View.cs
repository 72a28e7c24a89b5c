/*
 * Builds an editable invoice detail screen as a scrolling table of sections: an overview header,
 * invoice details, line items, totals, payment options, more options, payments, credit notes,
 * notes and an activity log. InitializeTableView creates every control and adds the sections in
 * display order, and OnBind then connects those controls to the view model and its Invoice through
 * property-path bindings. View-model events and view lifecycle callbacks drive the rest. State
 * changes rebuild the toolbar, validation failures scroll to the first field with errors, and
 * layout changes reposition coach marks. OnShow and OnHide attach and detach the layout handler
 * and coach-mark updates as a pair, and OnUnbind detaches the view-model events that OnBind
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using EasyCoachMark;


namespace JalneTia
{
    /// <summary>
    /// The table view, the toolbar and the typed ViewModel come from the base class. This class
    /// only fills them and reacts to view-model events.
    /// </summary>
    public class InvoiceDetailv2View : ToolBarTableView<InvoiceDetailv2ViewModel>
    {
        /// <summary>
        /// Extra height in dips, converted to pixels at use, that OnScrollToAddNewItemButton adds
        /// to its scroll target so the totals header ends up that far above the bottom of the
        /// screen.
        /// </summary>
        const int NavAdjustment = 110;
        private ListSearchablePickListV2 _customer;
        private ListPickList _customerLocation;
        private ListPickList _priceGroup;
        private ListDatePicker _date;
        private ListDatePicker _dueDate;
        private ListLabelledEditText _customerRef;
        private ListPickList _documentFormat;
        /// <summary>
        /// Held through an interface, and the concrete rich-text editor is chosen in
        /// InitializeTableView. Its GetView result is what gets added to the section, while
        /// LabelTextView is used as the coach-mark anchor.
        /// </summary>
        private IMultilineTextEditor _description;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _invoiceLines;
        private TableViewListSection _totalItems;
        private ListLabelledCheckBox _usePayNow;
        private ListLabelledCheckBoxWithDescription _passSurcharge;
        private ListLabelledCheckBox _paymentReminder;
        private TableViewSection _paymentOptions;
        private TableViewListSection _invoicePayments;
        private TableViewListSection _invoiceCreditNotes;
        private TableViewListSection _invoiceNotes;
        private TableViewSection _activityLog;
        private DetailOverviewControl _overviewControl;
        private InfoView _surchargeInfoBox;

        public bool IsCacheable => true;

        /// <summary>
        /// OnBind runs as the last step of construction, so the control fields it dereferences must
        /// already have been created by InitializeTableView by then, or the first binding call
        /// would throw.
        /// </summary>
        public InvoiceDetailv2View(MainActivity mainActivity, InvoiceDetailv2ViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            OnBind();
        }

        /// <summary>
        /// Event handlers are added here and removed in OnUnbind, and each pair must stay matched
        /// so repeated bind/unbind cycles do not stack duplicate handlers. Bindings whose path
        /// starts with "Invoice." go through the view model, while the others are bound to the
        /// ViewModel.Invoice instance as it is at this moment.
        /// </summary>
        protected override void OnBind()
        {
            ViewModel.ShouldShowBanner = true;
            ViewModel.StateChanged += OnInvoiceStateChanged;
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.ScrollToAddNewItemButton += OnScrollToAddNewItemButton;

            // The toolbar title and buttons are built before any control binding, because both
            // read the view model and Invoice directly rather than through bindings.
            UpdateToolBarTitle();
            UpdateToolBarButtons();
            BindDetailOverview();
            _customer.Bindings.Add("SelectedItem", ViewModel, "Invoice.Customer");
            _customer.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");
            _customer.Bindings.Add("IsAddButtonVisible", ViewModel, "Invoice.CanUpdate");

            _customerLocation.Bindings.Add("ItemsSource", ViewModel, "Invoice.Customer.CustomerLocations");
            _customerLocation.Bindings.Add("SelectedItem", ViewModel, "Invoice.CustomerLocation");
            _customerLocation.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");
            _customerLocation.Bindings.Add("IsAddButtonVisible", ViewModel, "Invoice.CanUpdate");

            _priceGroup.Bindings.Add("SelectedItem", ViewModel, "Invoice.PriceGroup");
            _priceGroup.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");

            _date.Bindings.Add("Value", ViewModel, "Invoice.InvoiceDate");
            _date.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");

            _dueDate.Bindings.Add("Value", ViewModel, "Invoice.DueDate");
            _dueDate.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");

            _customerRef.Bindings.Add("Text", ViewModel, "Invoice.CustomerRef");
            _customerRef.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");

            // The add button is shown from the staff role at bind time and is not bound, so a role
            // change only takes effect on the next bind.
            _documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
            _documentFormat.Bindings.Add("SelectedItem", ViewModel, "Invoice.DocumentFormat");
            _documentFormat.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");

            // The bound property path depends on a feature toggle (see
            // GetInvoiceDescriptionBinding). The update callback reruns SetupCoachMarks after text
            // updates so the description coach mark tracks the editor's new size.
            _description.Bindings.AddWithUpdateCallback("Text", ViewModel.Invoice, GetInvoiceDescriptionBinding(), SetupCoachMarks);
            _description.Bindings.Add("IsEnabled", ViewModel, "Invoice.CanUpdate");
            // EntrySize always follows the plain Description property, even when the text itself
            // is bound to FormattedDescription.
            _description.Bindings.Add("EntrySize", ViewModel.Invoice, "Description", BindingMode.OneWay, new StringHasContentToMultilineEntrySizeTypeConverter());

            // The items are assigned directly before the ItemsSource binding is added, so the
            // picker holds the list from the first moment and later changes arrive through the
            // binding.
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.Bindings.Add("ItemsSource", ViewModel, "TaxCalculationMethods");
            _taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel.Invoice, "SelectedTaxCalculationMethod");
            _taxCalculationMethod.Bindings.Add("IsEnabled", ViewModel.Invoice, "CanUpdate");

            _invoiceLines.Bindings.Add("ItemsSource", ViewModel, "Invoice.InvoiceLines", BindingMode.OneWay);
            _invoiceLines.Bindings.Add("IsAddButtonVisible", ViewModel, "Invoice.CanUpdate");
            // With the inverter, the "no items" hint shows only when the invoice cannot be
            // updated. When it can, the add button appears in its place.
            _invoiceLines.Bindings.Add("IsNoItemsHintVisible", ViewModel, "Invoice.CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());

            _totalItems.Bindings.Add("ItemsSource", ViewModel, "Invoice.TotalItems", BindingMode.OneWay);
            _usePayNow.Bindings.Add("IsChecked", ViewModel.Invoice, "IncludePaymentDetails");
            _usePayNow.Bindings.Add("IsVisible", ViewModel.Invoice, "ShowPayNow");
            _usePayNow.Bindings.Add("IsEnabled", ViewModel.Invoice, "AllowModifyCreditCardToggle");

            _passSurcharge.Bindings.Add("IsChecked", ViewModel.Invoice, "IncludeSurcharge");
            // The description text is derived from the invoice Total by a converter that holds the
            // surcharge info read once from startup data, so the displayed surcharge follows the
            // total as it changes.
            _passSurcharge.Bindings.Add("Description", ViewModel.Invoice, "Total", BindingMode.OneWay, new SurchargeConverter(AppContext.Current.StartUpDataHelper.StartupData.SurchargeInfo));
            _passSurcharge.Bindings.Add("IsVisible", ViewModel.Invoice, "IncludePaymentDetails", BindingMode.OneWay);
            _passSurcharge.Bindings.Add("IsEnabled", ViewModel.Invoice, "AllowModifyCreditCardToggle");

            // The surcharge info box is bound only when the system country code is "GB".
            // Everywhere else it is hidden once and never shown again during this bind.
            if (AppContext.Current.SystemOptions.Country.Code == "GB")
            {
                _surchargeInfoBox.Bindings.Add("Visibility", ViewModel.Invoice, "IncludePaymentDetails", BindingMode.OneWay, new ViewStatesFromBooleanConverter());
            }
            else
            {
                _surchargeInfoBox.Visibility = ViewStates.Gone;
            }
            
            _paymentReminder.Bindings.Add("IsChecked", ViewModel.Invoice, "AutomaticReminderEnabled");
            _paymentReminder.Bindings.Add("IsVisible", ViewModel, "IsPaymentReminderAvailable");
            _paymentReminder.Bindings.Add("IsEnabled", ViewModel.Invoice, "AllowModifyPaymentReminderToggle");
            _paymentOptions.Bindings.Add("IsVisible", ViewModel.Invoice, "PaymentOptionsEnabled", BindingMode.OneWay);

            _invoicePayments.Bindings.Add("ItemsSource", ViewModel.Invoice, "InvoicePayments", BindingMode.OneWay);
            _invoicePayments.Bindings.Add("IsAddButtonVisible", ViewModel.Invoice, "CanTryAddPayments");
            _invoicePayments.Bindings.Add("IsNoItemsHintVisible", ViewModel.Invoice, "ShowNoPaymentCaptionVisible");

            _invoiceCreditNotes.Bindings.Add("ItemsSource", ViewModel.Invoice, "InvoiceCreditNoteAllocations", BindingMode.OneWay);
            _invoiceCreditNotes.Bindings.Add("IsVisible", ViewModel.Invoice, "CanViewCreditNotes");
            _invoiceCreditNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel.Invoice, "CanViewCreditNotes", BindingMode.OneWay);

            _invoiceNotes.Bindings.Add("ItemsSource", ViewModel, "Invoice.InvoiceNotes", BindingMode.OneWay);
            _invoiceNotes.Bindings.Add("IsAddButtonVisible", ViewModel, "Invoice.CanUpdateNotes", BindingMode.OneWay);
            _invoiceNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel, "Invoice.CanUpdateNotes", BindingMode.OneWay, new InvertedBooleanConverter());
            // Computed once rather than bound: a newly added invoice hides the activity log, and
            // it stays hidden until the view is bound again.
            _activityLog.IsVisible = ViewModel.Invoice.EntityState != EntityState.Added;
            // Notifies the table after all bindings are attached, then resets the scroll position
            // so a rebound view starts at the top.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// The scroll is posted to the main looper with a 100 ms delay, which lets layout settle so
        /// the header position read inside the callback is current. The target puts the totals
        /// header NavAdjustment dips above the screen bottom. For example, header Y 2400, screen
        /// height 1920 and a conversion of 110 dips to 220 pixels give 2400 − 1920 + 220 = 700.
        /// </summary>
        private void OnScrollToAddNewItemButton(object sender, EventArgs e)
        {
            var smoothScrollHandler = new Handler(Looper.MainLooper);
            smoothScrollHandler.PostDelayed(() =>
            {
                TableView.SmoothScrollTo(0, (int)_totalItems.HeaderView.GetY() - Resources.DisplayMetrics.HeightPixels + GraphicsHelper.ConvertDipsToPixel(NavAdjustment));
            }, 100);
        }

        /// <summary>
        /// For an invoice whose EntityState is Added, the overview is hidden and returns before any
        /// binding or button handler is attached. Otherwise it shows number, status, contact,
        /// address and date, and has four action buttons.
        /// </summary>
        private void BindDetailOverview()
        {
            _overviewControl.Visibility = ViewModel.Invoice.EntityState == EntityState.Added ? ViewStates.Gone : ViewStates.Visible;

            if(ViewModel.Invoice.EntityState == EntityState.Added){ return; }

            // The left badge starts with an empty string, and its text is then supplied by the
            // InvoiceNumber binding below.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.Bindings.Add("MainTitle", ViewModel.Invoice, "CustomerContactName");
            // The converter receives a lambda rather than the invoice itself, so it reads
            // ViewModel.Invoice at conversion time.
            _overviewControl.Bindings.Add("RightBadgeProperties", ViewModel.Invoice, "Status", BindingMode.OneWay, new InvoiceStatusFromInvoiceToBadgePropertiesConverter(() => ViewModel.Invoice));
            _overviewControl.Bindings.Add("LeftBadgeText", ViewModel.Invoice, "InvoiceNumber");
            _overviewControl.Bindings.Add("FirstRowOfDetails", ViewModel.Invoice, "CustomerLocationAddress");
            _overviewControl.Bindings.Add("SecondRowOfDetails", ViewModel.Invoice, "DateString");

            // Each of the first three buttons is disabled when its contact field (email, calling
            // number, mobile) has no content. The fourth is disabled when payments cannot be
            // added.
            _overviewControl.Bindings.Add("FirstButtonDisabled", ViewModel.Invoice, "CustomerEmail", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () => { ViewModel.Email(); };

            _overviewControl.Bindings.Add("SecondButtonDisabled", ViewModel.Invoice, "CustomerCallingPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => { ViewModel.ShowCallingOptions(); };

            _overviewControl.Bindings.Add("ThirdButtonDisabled", ViewModel.Invoice, "CustomerMobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => { ViewModel.ShowMessagingOptions(); };

            _overviewControl.Bindings.Add("FourthButtonDisabled", ViewModel.Invoice, "CanTryAddPayments", BindingMode.OneWay, new InvertedBooleanConverter());
            _overviewControl.FourthButtonTapped = () => { ViewModel.AddNewInvoicePayment(); };
        }

        /// <summary>
        /// Returns the Invoice property path for the description text. It is "FormattedDescription"
        /// when the formatted-text feature is enabled and "Description" otherwise, and is evaluated
        /// once per bind.
        /// </summary>
        private string GetInvoiceDescriptionBinding()
        {
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.InvoiceFormattedText))
            {
                return "Description";
            }
            return "FormattedDescription";
        }

        /// <summary>
        /// Removes exactly the three handlers OnBind added before base cleanup runs.
        /// </summary>
        protected override void OnUnbind()
        {
            ViewModel.ShouldShowBanner = true;
            ViewModel.StateChanged -= OnInvoiceStateChanged;
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            ViewModel.ScrollToAddNewItemButton -= OnScrollToAddNewItemButton;
            base.OnUnbind();
        }

        /// <summary>
        /// Ignores the toolbar argument and rebuilds buttons on the view's own ToolBar property.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// Creates every control field that OnBind later binds. The order in which sections are
        /// added to tableView.Sections is the order they appear on screen.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            // OverView
            var overviewSection = new TableViewSection(Context);
            _overviewControl = new DetailOverviewControl(Context);
            // Each button gets an active and a disabled drawable. The disabled one is shown when
            // OnBind's matching "ButtonDisabled" binding is true.
            _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
            _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleAdd.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleAdd.ToBitmapDrawable(Context), AppStrings.InvoicePayment);
            overviewSection.Add(_overviewControl);
            tableView.Sections.Add(overviewSection);

            // Invoice Details
            var invoiceDetailSection = new TableViewSection(Context);
            tableView.Sections.Add(invoiceDetailSection);

            _customer = new ListSearchablePickListV2(Context, AppStrings.Customer);
            _customer.DisplayPath = "CustomerName";
            _customer.Hint = AppStrings.Required;
            _customer.SearchHint = AppStrings.SearchForCustomer;
            _customer.NoItemsHint = AppStrings.CustomerNotFound;
            _customer.IsNoItemsHintVisible = true;
            _customer.IsMultiline = true;
            _customer.ListViewItemViewType = typeof(InvoiceCustomerListItemView);
            // The lambda awaits the view model's search, then passes the results to the callback
            // only when the event supplied one. Without a callback the results are discarded.
            _customer.Search += async (s, e) => e.Callback?.Invoke(await ViewModel.SearchForCustomer(e.SearchText));
            // Every add-customer path first pops the picker from the workspace, then starts the
            // add flow on the view model. The search-text variant below also passes its event args
            // along.
            _customer.AddButtonClick += (s, e) => {
                _customer.PopFromWorkspace();
                ViewModel.AddNewCustomer();
            };
            _customer.AddButtonType = SystemButtonType.Primary;
            _customer.AddButtonText = AppStrings.CustomerSearchAddButton;
            _customer.IsNoneExistVisible = true;
            _customer.NoneExistTitle = AppStrings.CustomerSearchNoneExistTitle;
            _customer.NoneExistSubtext = AppStrings.CustomerSearchNoneExistSubtext;
            _customer.NoneExistAddButtonText = AppStrings.CustomerSearchNoneExistAddButton;
            _customer.NoneExistAddButtonTap += (s, e) => {
                _customer.PopFromWorkspace();
                ViewModel.AddNewCustomer();
            };
            _customer.ButtonWithSearchTextCaption = AppStrings.CustomerSearchAddButtonWithText;
            _customer.ButtonWithSearchTextClick += (s, e) => {
                _customer.PopFromWorkspace();
                ViewModel.AddNewCustomer(e);
            };
            invoiceDetailSection.Add(_customer);

            _customerLocation = new ListPickList(Context, AppStrings.CustomerLocation);
            _customerLocation.DisplayPath = "LocationName";
            _customerLocation.IsMultiline = true;
            _customerLocation.AllowUnselect = true;
            _customerLocation.AddButtonClick += (s, e) => {
                _customerLocation.PopFromWorkspace(false);
                ViewModel.AddNewCustomerLocation();
            };
            invoiceDetailSection.Add(_customerLocation);

            _date = new ListDatePicker(Context, AppStrings.InvoiceDate);
            _date.Hint = AppStrings.Required;
            invoiceDetailSection.Add(_date);

            _dueDate = new ListDatePicker(Context, AppStrings.DueDate);
            _dueDate.Hint = AppStrings.Required;
            invoiceDetailSection.Add(_dueDate);

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference);
            _customerRef.Orientation = Orientation.Vertical;
            invoiceDetailSection.Add(_customerRef);

            _description = new ListLabelledRichTextCompactEditor(Context, AppStrings.Description, AppStrings.Optional);
            _description.IsMultiline = true;
            _description.EntrySize = MultilineEntrySize.Large;
            _description.Orientation = Orientation.Vertical;
            invoiceDetailSection.Add(_description.GetView());

            // Invoice Lines

            _invoiceLines = new TableViewListSection(Context, AppStrings.InvoiceLines, false);
            // Every row in this section uses the same item view type, so the handler ignores the
            // item and always returns InvoiceLineListItemView.
            _invoiceLines.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(InvoiceLineListItemView);
            };
            _invoiceLines.ItemClick += (s, e) =>
            {
                // Rows are cast to InvoiceLineEntity, so the bound InvoiceLines source must
                // contain only that type or the cast throws.
                ViewModel.EditInvoiceLine((InvoiceLineEntity)e.Item);
            };
            _invoiceLines.AddButtonText = AppStrings.AddNewInvoiceLine;
            _invoiceLines.AddButtonClick += (s, e) =>
            {
                ViewModel.AddNewInvoiceLine();
            };
            _invoiceLines.NoItemsHint = AppStrings.NoInvoiceLines;

            tableView.Sections.Add(_invoiceLines);

            // The trailing constructor flag is true here, as for credit notes, and false for
            // invoice lines, payments and notes.
            _totalItems = new TableViewListSection(Context, AppStrings.InvoiceTotals, true);
            _totalItems.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(TotalItemListItemView);
            };
            tableView.Sections.Add(_totalItems);

            _usePayNow = new ListLabelledCheckBox(Context)
            {
                LabelText = AppStrings.IncludeCreditCardPaymentOption,
                IsLabelTextMultiline = true
            };
            
            _passSurcharge = new ListLabelledCheckBoxWithDescription(Context)
            {
                LabelText = AppStrings.PassSurchargeToCustomer,
                IsLabelTextMultiline = true
            };
            
            _paymentReminder = new ListLabelledCheckBox(Context)
            {
                LabelText = AppStrings.PaymentReminderText
            };

            // The section starts with the two payment checkboxes. The info box and reminder are
            // appended after it so that they appear below them in that order.
            _paymentOptions = new TableViewSection(Context, AppStrings.PaymentOptions)
            {
                _usePayNow,
                _passSurcharge
            };
            
            _surchargeInfoBox = new InfoView(Context)
            {
                InfoText = AppStrings.SurchargeRegulationInfoUK,
                InfoLinkText = AppStrings.LearnMore,
                InfoLink = "https://help.vendor.example/hc/en-us/articles/360033458194#unitedkingdomsurchargeregulations_1_12"
            };

            _paymentOptions.Add(_surchargeInfoBox);
            _paymentOptions.Add(_paymentReminder);
            tableView.Sections.Add(_paymentOptions);

            // More Options
            var moreOptionSection = new TableViewSection(Context, AppStrings.MoreOptions);
            tableView.Sections.Add(moreOptionSection);

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId);
            _taxCalculationMethod.DisplayPath = "Description";
            moreOptionSection.Add(_taxCalculationMethod);

            _documentFormat = new ListPickList(Context, AppStrings.DocumentFormat);
            // The items are supplied through a function rather than a fixed list, so each
            // evaluation reads the domain context's current active document formats.
            _documentFormat.ItemsSourceFunc = (() => MellatraDomainContext.Default.ActiveDocumentFormats);
            _documentFormat.DisplayPath = "Description";
            // Refresh runs only when the add flow reports success. A cancelled or failed add
            // leaves the list as it was.
            _documentFormat.AddButtonClick = async (sender, args) =>
            {
                if (await ViewModel.AddNewDocumentFormat())
                {
                    _documentFormat.Refresh();
                }
            };
            moreOptionSection.Add(_documentFormat);

            _priceGroup = new ListPickList(Context, AppStrings.PriceGroup);
            // Assigned once as a fixed list, unlike document formats, so the picker keeps this
            // collection.
            _priceGroup.ItemsSource = MellatraDomainContext.Default.ActivePriceGroups;
            _priceGroup.DisplayPath = "Description";
            moreOptionSection.Add(_priceGroup);

            // Invoice Payments
            _invoicePayments = new TableViewListSection(Context, AppStrings.InvoicePayments, false);
            _invoicePayments.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(InvoicePaymentListItemView);
            };
            _invoicePayments.ItemClick += (s, e) =>
            {
                // Rows are cast to InvoicePaymentEntity, so the bound InvoicePayments source must
                // contain only that type.
                ViewModel.EditInvoicePayment((InvoicePaymentEntity)e.Item);
            };
            _invoicePayments.AddButtonText = AppStrings.AddNewInvoicePayment;
            _invoicePayments.AddButtonClick += (s, e) =>
            {
                ViewModel.AddNewInvoicePayment();
            };
            _invoicePayments.NoItemsHint = AppStrings.NoInvoicePayments;

            tableView.Sections.Add(_invoicePayments);

            // Invoice Credit Notes
            _invoiceCreditNotes = new TableViewListSection(Context, AppStrings.InvoiceCredits, true);
            _invoiceCreditNotes.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(InvoiceCreditNoteListItemView);
            };
            // Credit notes are display-only here: the add button is turned off and no item click
            // handler is attached.
            _invoiceCreditNotes.IsAddButtonVisible = false;
            _invoiceCreditNotes.NoItemsHint = AppStrings.NoInvoiceCredits;

            tableView.Sections.Add(_invoiceCreditNotes);

            // Invoice Notes
            _invoiceNotes = new TableViewListSection(Context, AppStrings.InvoiceNotes, false);
            _invoiceNotes.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(InvoiceNoteListItemView);
            };
            _invoiceNotes.ItemClick += (s, e) =>
            {
                ViewModel.EditInvoiceNote((InvoiceNoteEntity)e.Item);
            };
            _invoiceNotes.AddButtonText = AppStrings.AddNewInvoiceNote;
            _invoiceNotes.AddButtonClick += (s, e) =>
            {
                ViewModel.AddNewInvoiceNote();
            };
            _invoiceNotes.NoItemsHint = AppStrings.NoInvoiceNotes;
            
            tableView.Sections.Add(_invoiceNotes);
            
            // Visibility of this section is set in OnBind from the invoice's entity state, not
            // here.
            _activityLog = new TableViewSection(Context, AppStrings.ActivityLogTitle)
            {
                new ListButton(Context, SystemButtonType.Default, AppStrings.ViewLogMessage, () => ViewModel.ViewActivityLog())
            };
            tableView.Sections.Add(_activityLog);
        }

        /// <summary>
        /// Builds both toolbar lists from scratch on every call, so it can be rerun after each
        /// state change. With AllowSave and AllowApprove both true and a status that is not
        /// Cancelled, RightViews gets Save, Approve, Action and Preview, and LeftViews gets Cancel.
        /// With AllowSave false and views in the workspace, LeftViews holds only Back.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            var leftButtons = new List<ToolBarButton>();
            var rightButtons = new List<ToolBarButton>();
            // Save and Back exclude each other: Back is offered only when saving is not allowed
            // and the workspace already holds views.
            if (ViewModel.AllowSave)
            {
                var button = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.SaveCaption, () => ViewModel.Save());
                leftButtons.Add(button);
            }
            else if (Workspace.Views.Length != 0)
            {
                var button = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
                rightButtons.Add(button);
            }

            ToolBarButton sendButton;
            // At most one send button is added: Approve takes precedence, and the Email button
            // appears only for an Approved invoice that cannot be approved again. The Approve
            // caption comes from the view model on phones and is a fixed string otherwise.
            if (ViewModel.AllowApprove)
            {
                sendButton = new ToolBarButton(
                    Context,
                    SystemButtonType.Success,
                    DeviceType == DeviceType.Phone ? ViewModel.ApproveCaption : AppStrings.ApproveInvoice,
                    () => ViewModel.Approve()
                );
                leftButtons.Add(sendButton);
            }
            else if (ViewModel.Invoice.Status == InvoiceStatus.Approved)
            {
                sendButton = new ToolBarButton(
                    Context,
                    SystemButtonType.Success,
                    AppStrings.EmailInvoiceCaption,
                    () => ViewModel.Email()
                );
                leftButtons.Add(sendButton);
            }

            var actionButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions());
            leftButtons.Add(actionButton);

            // A Cancelled invoice gets no Preview button. The Action button above is added in
            // every state.
            if (ViewModel.Invoice.Status != InvoiceStatus.Cancelled)
            {
                leftButtons.Add(new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.Print()));
            }

            if (ViewModel.AllowSave)
            {
                var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
                rightButtons.Add(cancelButton);
            }

            // The list named leftButtons is assigned to RightViews and rightButtons to LeftViews,
            // so the names describe where buttons are collected, not where they end up.
            ToolBar.RightViews = leftButtons;
            ToolBar.LeftViews = rightButtons;
        }

        /// <summary>
        /// Does nothing on non-phone devices. On phones, existing toolbar bindings are cleared
        /// first so that repeated calls from OnSizeChanged do not stack title bindings. The title
        /// is bound only in landscape and left null in portrait.
        /// </summary>
        private void UpdateToolBarTitle()
        {
            if (DeviceType != DeviceType.Phone)
            {
                return;
            }
            ToolBar.Bindings.Clear();
            ToolBar.Title = null;
            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
            {
                ToolBar.Bindings.Add("Title", ViewModel,"Invoice.InvoiceNumberAndStatusCaption", BindingMode.OneWay);
            }
        }

        /// <summary>
        /// Searches the items of every section in display order and scrolls to the first
        /// ListItemView that reports errors. If none has errors, focus and scroll position are left
        /// untouched.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            var valudateErrorView = TableView.Sections.SelectMany((section => section.Items)).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);

            if (valudateErrorView == null)
            {
                return;
            }

            // Focus is cleared before the smooth scroll, so no field keeps focus while the list
            // moves to the failing one.
            this.ClearCurrentFocus();

            TableView.SmoothScrollToItem(valudateErrorView);
        }

        /// <summary>
        /// Any view-model state change rebuilds the toolbar, because Save, Approve, Email and
        /// Preview depend on state, and repositions the coach marks.
        /// </summary>
        private void OnInvoiceStateChanged(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
            SetupCoachMarks();
        }

        /// <summary>
        /// Size changes include rotation on phones, so the title is re-evaluated for the new
        /// orientation after the base handling.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        /// <summary>
        /// Coach-mark updates are enabled before the first setup and before the layout handler is
        /// attached. OnHide reverses these steps in the opposite order.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            ViewModel.SendScreenData();
            CoachMarkViewManager.UpdatesEnabled = true;

            SetupCoachMarks();
            TableView.LayoutChange += OnTableViewLayoutSubviews;
        }

        /// <summary>
        /// The layout handler is detached before updates are disabled and the marks are cleaned, so
        /// no layout pass can set up marks again after they have been removed.
        /// </summary>
        protected override void OnHide()
        {
            TableView.LayoutChange -= OnTableViewLayoutSubviews;
            CoachMarkViewManager.UpdatesEnabled = false;
            CoachMarkViewManager.CleanCoachMarks();
            base.OnHide();
        }

        /// <summary>
        /// Runs on every table layout change while the view is shown, so the marks follow the
        /// fields as rows scroll or resize.
        /// </summary>
        private void OnTableViewLayoutSubviews(object sender, EventArgs e)
        {
            SetupCoachMarks();
        }

        /// <summary>
        /// Called from several places (show, layout change, state change and description updates),
        /// so each call configures both marks afresh from their current anchor views.
        /// </summary>
        private void SetupCoachMarks()
        {
            SetupDescriptionCoachMark();
            SetupAddLineItemCoachMark();
        }

        private void SetupDescriptionCoachMark()
        {
            // A new highlight coach mark is created on each call and anchored to the description
            // editor's label within the table's frame layout.
            var invoiceNumberFieldCoachMark = ViewModel.CreateHighLightCoachMark();
            invoiceNumberFieldCoachMark.FieldName = UserCoachMarkNames.InvoiceDescription;

            CoachMarkViewManager.SetupCoachMarkForView(invoiceNumberFieldCoachMark, TableView.FrameLayoutView, _description.LabelTextView);
        }

        private void SetupAddLineItemCoachMark()
        {
            // This fixed offset is passed with the mark for the invoice lines add button, unlike
            // the description mark, which is set up without an offset.
            var contentOffset = new PointF(85, 11);
            var addLineItemCoachMark = ViewModel.CreateLeftArrowCoachMark();
            addLineItemCoachMark.FieldName = UserCoachMarkNames.InvoiceAddLineItem;

            CoachMarkViewManager.SetupCoachMarkForView(addLineItemCoachMark, TableView.FrameLayoutView, _invoiceLines.AddButton, contentOffset);
        }
    }
}
