/*
 * Shows one invoice on Android as a scrolling table of sections and keeps that table in step with
 * an InvoiceDetailViewModel and its Invoice. InitializeTableView creates every control and
 * section. OnBind then wires those controls to the view model through LegacyBindings and
 * subscribes to three view model events, and OnUnbind removes the subscriptions again. The toolbar
 * buttons, and on phones the toolbar title, are rebuilt from view model flags and the invoice
 * status instead of being bound. When a state change reports that payments are available but the
 * payment sections were never built, the whole table is rebuilt and bound again. On every show
 * after the first, the view model recalculates the invoice and the user is alerted if the total
 * changed.
 */
#nullable disable

namespace JalneTia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using JalneTia.Common.Application.TextAssistant.Enums;
    using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
    using View = Android.Views.View;

    /// <summary>
    /// The detail view of an invoice on mobile devices.
    /// </summary>
    public class InvoiceDetailView : ToolBarTableView<InvoiceDetailViewModel>
    {
        /// <summary>
        /// Extra offset in dips, converted to pixels in OnScrollToAddNewItemButton, that moves the
        /// scroll target down past the totals header so the add-line button above it stays in view.
        /// </summary>
        private const int NavAdjustment = 110;
        private ListSearchablePickListV2 _customer;
        private ListLabelledTextView _customerLocation;
        private ListLabelledTextView _priceGroup;
        private ListDatePicker _date;
        private ListDatePicker _dueDate;
        private ListLabelledEditText _customerRef;
        private ListPickList _documentFormat;
        private IMultilineTextEditor _description;
        private ListPickList _taxCalculationMethod;
        /// <summary>
        /// Invoice lines list section. Its add button is the target of the ScrollToAddNewItemButton
        /// scroll, which is measured from the header of the totals section that follows it.
        /// </summary>
        private TableViewListSection _invoiceLines;
        private TableViewListSection _totalItems;
        private ListLabelledCheckBox _usePayNow;
        private ListLabelledCheckBoxWithDescription _passSurcharge;
        private TableViewSection _paymentOptions;
        private TableViewSection _paymentReminders;
        private ListLabelledCheckBoxWithDescription _reminderEmailToggle;
        private ListLabelledCheckBoxWithDescription _reminderSmsToggle;
        private ListButton _editCustomerButton;
        private IMultilineTextEditor _terms;
        private TableViewSection _termsSection;
        /// <summary>
        /// This field and _invoicePaymentAmountInfoBox are assigned only when ArePaymentsAvailable
        /// is true while the table is built. A null _invoicePayments is what OnInvoiceStateChanged
        /// checks to decide whether the table must be rebuilt.
        /// </summary>
        private TableViewListSection _invoicePayments;
        private InfoView _invoicePaymentAmountInfoBox;
        private TableViewListSection _invoiceCreditNotes;
        private TableViewListSection _invoiceNotes;
        private TableViewSection _activityLog;
        /// <summary>
        /// Header card with the title, badges, two detail rows and up to four action buttons. It is
        /// hidden and left unbound for an invoice that has not been saved yet (EntityState.Added).
        /// </summary>
        private DetailOverviewControl _overviewControl;
        private InfoView _surchargeInfoBox;
        /// <summary>
        /// False until OnShow has run once, so the first show skips the total recalculation and
        /// only later shows check whether the total changed.
        /// </summary>
        private bool _hasLoaded;
        private InfoView _surchargeCalculationInfoBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceDetailView"/> class.
        /// </summary>
        /// <param name="mainActivity">The main activity.</param>
        /// <param name="viewModel">The view model.</param>
        public InvoiceDetailView(MainActivity mainActivity, InvoiceDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // OnBind dereferences fields such as _customer and _overviewControl that only
            // InitializeTableView assigns, so the table has to be built before this call.
            this.OnBind();
        }

        /// <summary>
        /// When implemented, called when this view needs to bind to a view model.
        /// </summary>
        protected override void OnBind()
        {
            this.ViewModel.ShouldShowBanner = true;

            // Every handler attached here is detached in OnUnbind. Keep the two lists matching:
            // OnInvoiceStateChanged unbinds and then binds again, and a delegate attached twice
            // would run twice per event.
            this.ViewModel.StateChanged += this.OnInvoiceStateChanged;
            this.ViewModel.ValidationFailed += this.ViewModel_ValidationFailed;
            this.ViewModel.ScrollToAddNewItemButton += this.OnScrollToAddNewItemButton;

            // The toolbar title is bound only on phones in portrait. The buttons are created as
            // plain views, so they have to be rebuilt whenever the flags they read change.
            this.UpdateToolBarTitle();
            this.UpdateToolBarButtons();

            // Returns early for a new invoice, leaving the overview card hidden and unbound.
            this.BindDetailOverview();

            // Path bindings such as Invoice.Customer start from the view model and are spelled
            // with nameof, so a renamed property is caught at compile time. IsEnabled and
            // IsAddButtonVisible both follow CanUpdate, so an invoice that cannot be updated shows
            // a read-only picker with no add button.
            this._customer.LegacyBindings.Add("SelectedItem", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.Customer));
            this._customer.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CanUpdate));
            this._customer.LegacyBindings.Add("IsAddButtonVisible", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CanUpdate));
            this._customer.SetAutomationId("Customer");

            // The Text binding follows the Invoice.CustomerLocation.LocationName path from the
            // view model. The IsEnabled binding uses the Invoice object present at bind time as
            // its source instead. The price group and tax method bindings below mix the two forms
            // in the same way.
            this._customerLocation.LegacyBindings.Add("Text", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CustomerLocation) + "." + nameof(CustomerLocationEntity.LocationName));
            this._customerLocation.LegacyBindings.Add("IsEnabled", this.ViewModel.Invoice, nameof(InvoiceEntity.CanUpdate));
            this._customerLocation.SetAutomationId("Site");

            this._priceGroup.LegacyBindings.Add("Text", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.PriceGroup) + "." + nameof(PriceGroupEntity.Description));
            this._priceGroup.LegacyBindings.Add("IsEnabled", this.ViewModel.Invoice, nameof(InvoiceEntity.CanUpdate));
            this._priceGroup.SetAutomationId("PricingLevel");

            // The invoice date and due date are edited in place and can only be changed while the
            // invoice reports CanUpdate.
            this._date.LegacyBindings.Add("Value", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.InvoiceDate));
            this._date.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CanUpdate));
            this._date.SetAutomationId("Date");

            this._dueDate.LegacyBindings.Add("Value", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.DueDate));
            this._dueDate.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CanUpdate));
            this._dueDate.SetAutomationId("DueDate");

            this._customerRef.LegacyBindings.Add("Text", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CustomerRef));
            this._customerRef.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CanUpdate));
            this._customerRef.SetAutomationId("Reference");

            // Set from the current staff member's role when the view binds, not bound: only roles
            // that can access settings see the button to add a new document format.
            this._documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;

            this._documentFormat.LegacyBindings.Add("SelectedItem", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.DocumentFormat));
            this._documentFormat.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CanUpdate));
            this._documentFormat.SetAutomationId("DocumentTheme");

            // The text comes from FormattedDescription, while the editor's EntrySize is worked out
            // from the raw Description through the has-content converter, so the box size tracks
            // whether the stored description has content.
            this._description.LegacyBindings.Add("Text", this.ViewModel.Invoice, nameof(InvoiceEntity.FormattedDescription));
            this._description.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.CanUpdate));
            this._description.LegacyBindings.Add("EntrySize", this.ViewModel.Invoice, nameof(InvoiceEntity.Description), LegacyBindingMode.AggressiveTargetToSource, new StringHasContentToMultilineEntrySizeTypeConverter());

            // The tax method choices are assigned directly so the list has items straight away,
            // and they are also bound to TaxCalculationMethods. The chosen method is written to
            // SelectedTaxCalculationMethod on the invoice.
            this._taxCalculationMethod.ItemsSource = this.ViewModel.TaxCalculationMethods;
            this._taxCalculationMethod.LegacyBindings.Add("ItemsSource", this.ViewModel, nameof(this.ViewModel.TaxCalculationMethods));
            this._taxCalculationMethod.LegacyBindings.Add("SelectedItem", this.ViewModel.Invoice, nameof(InvoiceEntity.SelectedTaxCalculationMethod));
            this._taxCalculationMethod.LegacyBindings.Add("IsEnabled", this.ViewModel.Invoice, nameof(InvoiceEntity.CanUpdate));
            this._taxCalculationMethod.SetAutomationId("TaxCalculationMethod");

            // The add-line button follows CanUpdate. The no-lines hint is bound to the inverse of
            // CanUpdate, so exactly one of the two shows: the add button while the invoice is
            // editable, the hint while it is not.
            this._invoiceLines.LegacyBindings.Add("ItemsSource", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.InvoiceLines), LegacyBindingMode.AggressiveTargetToSource);
            this._invoiceLines.LegacyBindings.Add("IsAddButtonVisible", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(this.ViewModel.Invoice.CanUpdate));
            this._invoiceLines.LegacyBindings.Add("IsNoItemsHintVisible", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(this.ViewModel.Invoice.CanUpdate), LegacyBindingMode.AggressiveTargetToSource, new InvertedBooleanConverter());

            // The totals section has no add button; its rows are produced entirely from the
            // invoice's TotalItems.
            this._totalItems.LegacyBindings.Add("ItemsSource", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.TotalItems), LegacyBindingMode.AggressiveTargetToSource);

            // The pay-now tick writes IncludePaymentDetails. It is visible together with the
            // payment options section and enabled only while AllowModifyCreditCardToggle is true.
            this._usePayNow.LegacyBindings.Add("IsChecked", this.ViewModel.Invoice, nameof(InvoiceEntity.IncludePaymentDetails));
            this._usePayNow.LegacyBindings.Add("IsVisible", this.ViewModel, nameof(this.ViewModel.IsPaymentOptionsSectionVisible));
            this._usePayNow.LegacyBindings.Add("IsEnabled", this.ViewModel.Invoice, nameof(InvoiceEntity.AllowModifyCreditCardToggle));
            this._usePayNow.SetAutomationId("PayNow");

            this._passSurcharge.LegacyBindings.Add("IsChecked", this.ViewModel.Invoice, nameof(InvoiceEntity.IncludeSurcharge));
            // The surcharge description is recomputed from the invoice Total through a
            // SurchargeConverter built from the startup surcharge info. The row itself is visible
            // only while IncludePaymentDetails is set, so clearing pay-now also hides the
            // surcharge option.
            this._passSurcharge.LegacyBindings.Add("Description", this.ViewModel.Invoice, nameof(InvoiceEntity.Total), LegacyBindingMode.AggressiveTargetToSource, new SurchargeConverter(AppContext.Current.StartUpDataHelper.StartupData.SurchargeInfo));
            this._passSurcharge.LegacyBindings.Add("IsVisible", this.ViewModel.Invoice, nameof(InvoiceEntity.IncludePaymentDetails), LegacyBindingMode.AggressiveTargetToSource);
            this._passSurcharge.LegacyBindings.Add("IsEnabled", this.ViewModel.Invoice, nameof(InvoiceEntity.AllowModifyCreditCardToggle));
            this._passSurcharge.SetAutomationId("PassSurcharge");

            // The calculation info box follows IncludePaymentDetails the same way, converted to a
            // view visibility.
            this._surchargeCalculationInfoBox.LegacyBindings.Add("Visibility", this.ViewModel.Invoice, nameof(InvoiceEntity.IncludePaymentDetails), LegacyBindingMode.AggressiveTargetToSource, new ViewStatesFromBooleanConverter());

            // The regulation notice is bound only when the view model asks for it. Otherwise it is
            // set to Gone once and stays hidden for this binding, whatever IncludePaymentDetails
            // later becomes.
            if (this.ViewModel.IsSurchargeRegulationInfoVisible)
            {
                this._surchargeInfoBox.LegacyBindings.Add("Visibility", this.ViewModel.Invoice, nameof(InvoiceEntity.IncludePaymentDetails), LegacyBindingMode.AggressiveTargetToSource, new ViewStatesFromBooleanConverter());
            }
            else
            {
                this._surchargeInfoBox.Visibility = ViewStates.Gone;
            }

            // The whole reminders section is shown or hidden by IsPaymentReminderSectionVisible.
            this._paymentReminders.LegacyBindings.Add("IsVisible", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderSectionVisible), LegacyBindingMode.AggressiveTargetToSource);

            // The email reminder toggle takes its hint text, error colouring, visibility and
            // enabled state from separate view model properties. Only IsChecked is bound with the
            // default mode, and it writes IsPaymentReminderEmailEnabled.
            this._reminderEmailToggle.LegacyBindings.Add("Description", this.ViewModel, nameof(this.ViewModel.PaymentReminderEmailToggleHint), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderEmailToggle.LegacyBindings.Add("IsDescriptionErrorColour", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderEmailToggleHintError), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderEmailToggle.LegacyBindings.Add("IsVisible", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderEmailToggleVisible), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderEmailToggle.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderEmailToggleEnabled), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderEmailToggle.LegacyBindings.Add("IsChecked", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderEmailEnabled));
            this._reminderEmailToggle.SetAutomationId("EmailReminderToggle");

            // The text reminder toggle mirrors the email toggle with its own set of Sms
            // properties.
            this._reminderSmsToggle.LegacyBindings.Add("Description", this.ViewModel, nameof(this.ViewModel.PaymentReminderSmsToggleHint), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderSmsToggle.LegacyBindings.Add("IsDescriptionErrorColour", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderSmsToggleHintError), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderSmsToggle.LegacyBindings.Add("IsVisible", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderSmsToggleVisible), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderSmsToggle.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderSmsToggleEnabled), LegacyBindingMode.AggressiveTargetToSource);
            this._reminderSmsToggle.LegacyBindings.Add("IsChecked", this.ViewModel, nameof(this.ViewModel.IsPaymentReminderSmsEnabled));
            this._reminderSmsToggle.SetAutomationId("TextReminderToggle");

            // Editing customer contact details needs a customer, so the button stays disabled
            // until the invoice HasCustomer.
            this._editCustomerButton.LegacyBindings.Add("IsEnabled", this.ViewModel.Invoice, nameof(InvoiceEntity.HasCustomer));
            this._editCustomerButton.SetAutomationId("EditCustomer");

            this._paymentOptions.LegacyBindings.Add("IsVisible", this.ViewModel, nameof(this.ViewModel.IsPaymentOptionsSectionVisible), LegacyBindingMode.AggressiveTargetToSource);

            // Unlike the description, the terms editor's text and its size both come from the same
            // Terms property.
            this._terms.LegacyBindings.Add("Text", this.ViewModel.Invoice, nameof(InvoiceEntity.Terms));
            this._terms.LegacyBindings.Add("IsEnabled", this.ViewModel.Invoice, nameof(InvoiceEntity.CanUpdate));
            this._terms.LegacyBindings.Add("EntrySize", this.ViewModel.Invoice, nameof(InvoiceEntity.Terms), LegacyBindingMode.AggressiveTargetToSource, new StringHasContentToMultilineEntrySizeTypeConverter());

            // The payment section and info box are created only when ArePaymentsAvailable is true,
            // so their bindings must sit behind the same check or these fields would be null here.
            if (this.ViewModel.ArePaymentsAvailable)
            {
                // The add-payment button follows CanTryAddPayments, and the no-payments caption
                // has its own flag. The onsite payment button is both shown and enabled by
                // IsOnsitePaymentButtonAvailable.
                this._invoicePayments.LegacyBindings.Add("ItemsSource", this.ViewModel.Invoice, nameof(InvoiceEntity.InvoicePayments), LegacyBindingMode.AggressiveTargetToSource);
                this._invoicePayments.LegacyBindings.Add("IsAddButtonVisible", this.ViewModel.Invoice, nameof(InvoiceEntity.CanTryAddPayments));
                this._invoicePayments.LegacyBindings.Add("IsNoItemsHintVisible", this.ViewModel.Invoice, nameof(InvoiceEntity.ShowNoPaymentCaptionVisible));
                this._invoicePayments.LegacyBindings.Add("IsSecondaryButtonVisible", this.ViewModel, nameof(this.ViewModel.IsOnsitePaymentButtonAvailable));
                this._invoicePayments.SecondaryButton.SetAutomationReference("TakeOnsitePayment");
                this._invoicePayments.SecondaryButton?.LegacyBindings.Add("IsEnabled", this.ViewModel, nameof(InvoiceDetailViewModel.IsOnsitePaymentButtonAvailable));

                // The info box text under the payment list is bound to InvoicePaymentInfoText on
                // the view model.
                this._invoicePaymentAmountInfoBox.LegacyBindings.Add("InfoText", this.ViewModel, nameof(InvoiceDetailViewModel.InvoicePaymentInfoText));
            }

            // Credit note allocations are read-only here. The section and its no-items hint are
            // both driven by CanViewCreditNotes.
            this._invoiceCreditNotes.LegacyBindings.Add("ItemsSource", this.ViewModel.Invoice, nameof(InvoiceEntity.InvoiceCreditNoteAllocations), LegacyBindingMode.AggressiveTargetToSource);
            this._invoiceCreditNotes.LegacyBindings.Add("IsVisible", this.ViewModel.Invoice, nameof(InvoiceEntity.CanViewCreditNotes));
            this._invoiceCreditNotes.LegacyBindings.Add("IsNoItemsHintVisible", this.ViewModel.Invoice, nameof(InvoiceEntity.CanViewCreditNotes), LegacyBindingMode.AggressiveTargetToSource);

            // Notes use CanUpdateNotes rather than CanUpdate, so the add-note button follows
            // CanUpdateNotes and the hint shows when notes cannot be added.
            this._invoiceNotes.LegacyBindings.Add("ItemsSource", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(InvoiceEntity.InvoiceNotes), LegacyBindingMode.AggressiveTargetToSource);
            this._invoiceNotes.LegacyBindings.Add("IsAddButtonVisible", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(this.ViewModel.Invoice.CanUpdateNotes), LegacyBindingMode.AggressiveTargetToSource);
            this._invoiceNotes.LegacyBindings.Add("IsNoItemsHintVisible", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(this.ViewModel.Invoice.CanUpdateNotes), LegacyBindingMode.AggressiveTargetToSource, new InvertedBooleanConverter());

            // A new, unsaved invoice has no activity log section, matching the hidden overview
            // card.
            this._activityLog.IsVisible = this.ViewModel.Invoice.EntityState != EntityState.Added;

            // Refreshes the table once all bindings are in place and returns it to the top, which
            // also resets the position after a rebuild in OnInvoiceStateChanged.
            this.TableView.NotifyItemsChanged();
            this.TableView.ScrollToTop();
        }

        private void OnScrollToAddNewItemButton(object sender, EventArgs e)
        {
            // Posted to the main looper with a 100 ms delay, so the scroll runs later on the UI
            // thread and not inside the event call. The target is the totals header's Y, minus the
            // screen height, plus the pixel value of NavAdjustment. For example, with the header
            // at 3000 px, a 2000 px tall screen and NavAdjustment converting to 220 px, the view
            // scrolls to 1220, which puts the header close to the bottom edge of the screen.
            new Handler(Looper.MainLooper).PostDelayed(
                () => { this.TableView.SmoothScrollTo(0, (int)this._totalItems.HeaderView.GetY() - this.Resources.DisplayMetrics.HeightPixels + GraphicsHelper.ConvertDipsToPixel(NavAdjustment)); }, 
                100);
        }

        private void BindDetailOverview()
        {
            // Sets visibility before the early return, so a new invoice ends up with a hidden card
            // and no bindings.
            this._overviewControl.Visibility = this.ViewModel.Invoice.EntityState == EntityState.Added ? ViewStates.Gone : ViewStates.Visible;

            if (this.ViewModel.Invoice.EntityState == EntityState.Added)
            {
                return;
            }

            // The left badge starts with empty text, which the InvoiceNumber binding below then
            // fills in.
            this._overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            this._overviewControl.LegacyBindings.Add("MainTitle", this.ViewModel.Invoice, nameof(this.ViewModel.Invoice.CustomerContactName));
            // The badge follows the invoice's StatusBadge, raised when its status or its being paid
            // in full changes.
            this._overviewControl.LegacyBindings.Add("RightBadgeProperties", this.ViewModel.Invoice, nameof(InvoiceEntity.StatusBadge), LegacyBindingMode.OneWay);
            this._overviewControl.LegacyBindings.Add("LeftBadgeText", this.ViewModel.Invoice, nameof(this.ViewModel.Invoice.InvoiceNumber));
            this._overviewControl.LegacyBindings.Add("FirstRowOfDetails", this.ViewModel.Invoice, nameof(this.ViewModel.Invoice.CustomerLocationAddress));
            this._overviewControl.LegacyBindings.Add("SecondRowOfDetails", this.ViewModel.Invoice, nameof(this.ViewModel.Invoice.DateString));

            // Each contact button's disabled flag is derived from the matching contact value
            // (email, calling number, mobile) through the inverted has-content converter. The tap
            // handlers are set unconditionally and rely on that disabled state.
            this._overviewControl.LegacyBindings.Add("FirstButtonDisabled", this.ViewModel.Invoice, nameof(this.ViewModel.Invoice.CustomerEmail), LegacyBindingMode.AggressiveTargetToSource, new InvertedStringHasContentToBooleanTypeConverter());
            this._overviewControl.FirstButtonTapped = () => this.ViewModel.Email(false);
            this._overviewControl.LegacyBindings.Add("SecondButtonDisabled", this.ViewModel.Invoice, nameof(this.ViewModel.Invoice.CustomerCallingPhoneNumber), LegacyBindingMode.AggressiveTargetToSource, new InvertedStringHasContentToBooleanTypeConverter());
            this._overviewControl.SecondButtonTapped = () => this.ViewModel.ShowCallingOptions();
            this._overviewControl.LegacyBindings.Add("ThirdButtonDisabled", this.ViewModel.Invoice, nameof(this.ViewModel.Invoice.CustomerMobileNumber), LegacyBindingMode.AggressiveTargetToSource, new InvertedStringHasContentToBooleanTypeConverter());
            this._overviewControl.ThirdButtonTapped = () => this.ViewModel.ShowMessagingOptions();

            // The fourth button exists only when InitializeTableView called SetFourthButton under
            // the same ArePaymentsAvailable check. It is disabled whenever CanTryAddPayments is
            // false.
            if (this.ViewModel.ArePaymentsAvailable)
            {
                this._overviewControl.LegacyBindings.Add("FourthButtonDisabled", this.ViewModel.Invoice, nameof(InvoiceEntity.CanTryAddPayments), LegacyBindingMode.AggressiveTargetToSource, new InvertedBooleanConverter());
                this._overviewControl.FourthButtonTapped = () => this.ViewModel.AddNewInvoicePayment();
            }
        }

        /// <inheritdoc/>
        protected override void OnUnbind()
        {
            // Removes exactly the three handlers OnBind attached before the base unbinding runs.
            this.ViewModel.ShouldShowBanner = true;
            this.ViewModel.StateChanged -= this.OnInvoiceStateChanged;
            this.ViewModel.ValidationFailed -= this.ViewModel_ValidationFailed;
            this.ViewModel.ScrollToAddNewItemButton -= this.OnScrollToAddNewItemButton;
            base.OnUnbind();
        }

        /// <summary>
        /// Implement in subclasses to populate the ToolBar view. See ToolBarView.ToolBar.
        /// </summary>
        /// <param name="toolBar">The toolbar.</param>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // Ignores the toolBar argument; UpdateToolBarButtons writes through the ToolBar
            // property.
            this.UpdateToolBarButtons();
        }

        /// <summary>
        /// Implement in subclasses to populate the table view.
        /// </summary>
        /// <param name="tableView">The table view.</param>
        protected override void InitializeTableView(TableView tableView)
        {
            // Sections are added in display order: overview card, the untitled header-fields
            // section, invoice lines, totals, payment options, reminders, more options, terms,
            // then (when payments are available) payments and their info box, credits, notes and
            // activity log.
            var detailOverviewSection = new TableViewSection(this.Context);

            this._overviewControl = new DetailOverviewControl(this.Context);
            // Each overview button gets an active and a disabled image plus a caption. The
            // disabled flags bound in BindDetailOverview choose between the two images.
            this._overviewControl.SetFirstButton(ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.ActiveCircleMail, this.Context), ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.DisabledCircleMail, this.Context), AppStrings.EmailTitle);
            this._overviewControl.SetSecondButton(ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.ActiveCirclePhone, this.Context), ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.DisabledCirclePhone, this.Context), AppStrings.CallTitle);
            this._overviewControl.SetThirdButton(ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.ActiveCircleMessage, this.Context), ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.DisabledCircleMessage, this.Context), AppStrings.MessageTitle);

            if (this.ViewModel.ArePaymentsAvailable)
            {
                this._overviewControl.SetFourthButton(ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.ActiveCircleAdd, this.Context), ImageSourceExtensions.ToBitmapDrawable(ImageSourceHelper.DisabledCircleAdd, this.Context), AppStrings.InvoicePayment);
            }

            detailOverviewSection.Add(this._overviewControl);
            tableView.Sections.Add(detailOverviewSection);

            // This untitled section holds the customer, site, dates, reference and description
            // rows.
            var bindingNullFixSection = new TableViewSection(this.Context);
            tableView.Sections.Add(bindingNullFixSection);

            this._customer = new ListSearchablePickListV2(this.Context, AppStrings.Customer)
            {
                DisplayPath = "CustomerName",
                Hint = AppStrings.Required,
                SearchHint = AppStrings.SearchForCustomer,
                NoItemsHint = AppStrings.CustomerNotFound,
                IsNoItemsHintVisible = true,
                IsMultiline = true,
                ListViewItemViewType = typeof(InvoiceCustomerListItemView)
            };
            // Runs the view model search asynchronously and passes the results to the picker only
            // if it supplied a callback.
            this._customer.Search += async (s, e) => e.Callback?.Invoke(await this.ViewModel.SearchForCustomer(e.SearchText));
            // All three add-customer paths (add button, none-exist button, button with search
            // text) first close the picker without animation and then start the new-customer flow.
            // Only the search-text path forwards its event args to AddNewCustomer, while the other
            // two pass null.
            this._customer.AddButtonClick += (s, e) =>
            {
                this._customer.PopFromWorkspace(false);
                this.ViewModel.AddNewCustomer(null);
            };
            this._customer.AddButtonType = SystemButtonType.Primary;
            this._customer.AddButtonText = AppStrings.CustomerSearchAddButton;

            this._customer.IsNoneExistVisible = true;
            this._customer.NoneExistTitle = AppStrings.CustomerSearchNoneExistTitle;
            this._customer.NoneExistSubtext = AppStrings.CustomerSearchNoneExistSubtext;
            this._customer.NoneExistAddButtonText = AppStrings.CustomerSearchNoneExistAddButton;
            this._customer.NoneExistAddButtonTap += (s, e) =>
            {
                this._customer.PopFromWorkspace(false);
                this.ViewModel.AddNewCustomer(null);
            };

            this._customer.IsButtonWithSearchTextVisible = true;
            this._customer.ButtonWithSearchTextCaption = AppStrings.CustomerSearchAddButtonWithText;
            this._customer.ButtonWithSearchTextClick += (s, e) =>
            {
                this._customer.PopFromWorkspace(false);
                this.ViewModel.AddNewCustomer(e);
            };

            bindingNullFixSection.Add(this._customer);

            this._customerLocation = new ListLabelledTextView(this.Context, AppStrings.CustomerLocation)
            {
                RightItemAccessoryType = ListItemAccessoryType.Arrow
            };

            // The site is chosen through a separate view model flow, not edited inline, so the row
            // shows an arrow accessory.
            this._customerLocation.Click += (sender, args) =>
            {
                this.ViewModel.SelectCustomerSite();
            };
            bindingNullFixSection.Add(this._customerLocation);

            this._date = new ListDatePicker(this.Context, AppStrings.InvoiceDate)
            {
                Hint = AppStrings.Required,
            };
            bindingNullFixSection.Add(this._date);

            this._dueDate = new ListDatePicker(this.Context, AppStrings.DueDate)
            {
                Hint = AppStrings.Required,
            };
            bindingNullFixSection.Add(this._dueDate);

            this._customerRef = new ListLabelledEditText(this.Context, AppStrings.CustomerReference)
            {
                Orientation = Orientation.Vertical,
            };
            bindingNullFixSection.Add(this._customerRef);

            // The description editor is set up for the text assistant with the invoice entity type
            // and description task context. It is added through GetView() because the field is
            // typed as IMultilineTextEditor.
            this._description = new ListLabelledRichTextCompactEditor(this.Context, AppStrings.Description, AppStrings.Optional)
            {
                TextAssistantEntityType = EntityType.Invoice,
                TextAssistantTaskContext = TaskContext.Description,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.ExtraLarge,
                Orientation = Orientation.Vertical,
            };
            bindingNullFixSection.Add(this._description.GetView());
            this._description.GetView().SetAutomationId("Description");

            this._invoiceLines = new TableViewListSection(this.Context, AppStrings.InvoiceLines, false)
            {
                AddButtonText = AppStrings.AddNewInvoiceLine,
                NoItemsHint = AppStrings.NoInvoiceLines,
                AddButtonAutomationId = "AddLineItem"
            };
            // Each list section names the row view class for its items through GetItemViewType.
            // Item clicks cast e.Item to the entity type that the section's ItemsSource binding
            // provides.
            this._invoiceLines.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceLineListItemView);
            this._invoiceLines.ItemClick += (s, e) => this.ViewModel.EditInvoiceLine((InvoiceLineEntity)e.Item);
            this._invoiceLines.AddButtonClick += (s, e) => this.ViewModel.AddNewInvoiceLine();
            tableView.Sections.Add(this._invoiceLines);

            // The totals header is measured by OnScrollToAddNewItemButton, so this section must
            // stay right after the invoice lines.
            this._totalItems = new TableViewListSection(this.Context, AppStrings.InvoiceTotals, true);
            this._totalItems.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
            tableView.Sections.Add(this._totalItems);

            this._usePayNow = new ListLabelledCheckBox(this.Context)
            {
                LabelText = AppStrings.IncludeCreditCardPaymentOption,
                IsLabelTextMultiline = true
            };

            this._passSurcharge = new ListLabelledCheckBoxWithDescription(this.Context)
            {
                LabelText = AppStrings.PassSurchargeToCustomer,
                IsLabelTextMultiline = true
            };

            // The payment options section lists pay-now, pass-surcharge and then the two surcharge
            // info boxes, which are added below.
            this._paymentOptions = new TableViewSection(this.Context, AppStrings.PaymentOptions)
            {
                this._usePayNow,
                this._passSurcharge
            };

            this._surchargeCalculationInfoBox = new InfoView(this.Context)
            {
                InfoText = AppStrings.SurchargeInfoHowIsThisCalculated,
                InfoLinkText = AppStrings.LearnMore,
                Clickable = true
            };

            // Both surcharge info boxes open the same surcharge info page when tapped.
            this._surchargeCalculationInfoBox.Click += (sender, args) =>
                {
                    this.ViewModel.ShowSurchargeInfoPage();
                };

            this._paymentOptions.Add(this._surchargeCalculationInfoBox);

            this._surchargeInfoBox = new InfoView(this.Context)
            {
                InfoText = AppStrings.SurchargeRegulationInfoUK,
                InfoLinkText = AppStrings.LearnMore,
                Clickable = true
            };

            this._surchargeInfoBox.Click += (sender, args) =>
            {
                this.ViewModel.ShowSurchargeInfoPage();
            };

            this._paymentOptions.Add(this._surchargeInfoBox);
            
            tableView.Sections.Add(this._paymentOptions);

            // The reminders section holds the email toggle, the text toggle and the edit-contact
            // button, in that order.
            this._paymentReminders = new TableViewSection(
                this.Context, 
                AppStrings.PaymentReminderTitle);

            this._reminderEmailToggle = new ListLabelledCheckBoxWithDescription(
                this.Context, 
                AppStrings.PaymentReminderEmailToggleText);

            this._paymentReminders.Add(this._reminderEmailToggle);

            this._reminderSmsToggle = new ListLabelledCheckBoxWithDescription(
                this.Context, 
                AppStrings.PaymentReminderSMSToggleText);

            this._paymentReminders.Add(this._reminderSmsToggle);

            this._editCustomerButton = new ListButton(this.Context, SystemButtonType.Default, AppStrings.EditCustomerContactDetails,  () =>
            {
                this.ViewModel.QuickEditCustomer();
            });

            this._paymentReminders.Add(this._editCustomerButton);

            tableView.Sections.Add(this._paymentReminders);

            var detailOther = new TableViewSection(this.Context, AppStrings.MoreOptions);
            tableView.Sections.Add(detailOther);

            this._taxCalculationMethod = new ListPickList(this.Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = nameof(TaxCalculationMethod.Description),
            };
            detailOther.Add(this._taxCalculationMethod);

            // Document formats are read from the active formats of the default domain context.
            // After a successful add the list is refreshed so the new format appears; when
            // AddNewDocumentFormat returns false, nothing is refreshed.
            this._documentFormat = new ListPickList(this.Context, AppStrings.DocumentFormat)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats,
                DisplayPath = "Description",
                AddButtonClick = async (sender, args) =>
                {
                    if (await this.ViewModel.AddNewDocumentFormat())
                    {
                        this._documentFormat.Refresh();
                    }
                }
            };
            detailOther.Add(this._documentFormat);

            this._priceGroup = new ListLabelledTextView(this.Context, AppStrings.PriceGroup)
            {
                RightItemAccessoryType = ListItemAccessoryType.Arrow,
                IsMultiline = true
            };
            this._priceGroup.Click += (sender, args) =>
            {
                this.ViewModel.SelectPricingLevel();
            };
            detailOther.Add(this._priceGroup);

            this._termsSection = new TableViewSection(this.Context, AppStrings.TermsAndPaymentInformation);

            // The terms editor has an empty label because the section title already names it.
            this._terms = new ListLabelledRichTextCompactEditor(this.Context, string.Empty, AppStrings.Optional)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.ExtraLarge,
                Orientation = Orientation.Vertical,
            };

            this._termsSection.Add(this._terms.GetView());
            this._terms.GetView().SetAutomationId("Terms");
            tableView.Sections.Add(this._termsSection);

            // Guarded by the same flag as the payment bindings in OnBind and the overview's fourth
            // button. Without these sections, OnInvoiceStateChanged rebuilds the table once
            // payments become available.
            if (this.ViewModel.ArePaymentsAvailable)
            {
                this._invoicePayments = new TableViewListSection(this.Context, AppStrings.InvoicePayments, false)
                {
                    AddButtonText = AppStrings.AddNewInvoicePayment,
                    NoItemsHint = AppStrings.NoInvoicePayments,
                    AddButtonAutomationId = "AddPayment",

                    SecondaryButtonText = AppStrings.TakeOnsitePaymentButton
                };
                this._invoicePayments.GetItemViewType += (s, e) => e.ViewType = typeof(InvoicePaymentListItemView);
                this._invoicePayments.ItemClick += (s, e) => this.ViewModel.EditInvoicePayment((InvoicePaymentEntity)e.Item);
                this._invoicePayments.AddButtonClick += (s, e) => this.ViewModel.AddNewInvoicePayment();
                // The onsite payment command runs only if CanExecute allows it at tap time, even
                // though the button's enabled state is also bound.
                this._invoicePayments.SecondaryButtonClick += (s, e) =>
                {
                    if (this.ViewModel.TakeOnsitePaymentCommand.CanExecute(null))
                    {
                        this.ViewModel.TakeOnsitePaymentCommand.Execute(null);
                    }
                };

                this._invoicePaymentAmountInfoBox = new InfoView(this.Context);

                tableView.Sections.Add(this._invoicePayments);

                var paymentInfo = new TableViewSection(this.Context);

                paymentInfo.Add(this._invoicePaymentAmountInfoBox);

                tableView.Sections.Add(paymentInfo);
            }

            // Credit notes cannot be added from this view, so the add button is hidden even though
            // an automation id is set.
            this._invoiceCreditNotes = new TableViewListSection(this.Context, AppStrings.InvoiceCredits, true)
            {
                IsAddButtonVisible = false,
                NoItemsHint = AppStrings.NoInvoiceCredits,
                AddButtonAutomationId = "AddCreditNote"
            };
            this._invoiceCreditNotes.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceCreditNoteListItemView);
            tableView.Sections.Add(this._invoiceCreditNotes);

            this._invoiceNotes = new TableViewListSection(this.Context, AppStrings.InvoiceNotes, false)
                                 {
                                     AddButtonText = AppStrings.AddNewInvoiceNote,
                                     NoItemsHint = AppStrings.NoInvoiceNotes,
                                     AddButtonAutomationId = "AddNote"
                                 };
            this._invoiceNotes.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceNoteListItemView);
            this._invoiceNotes.ItemClick += (s, e) => this.ViewModel.EditInvoiceNote((InvoiceNoteEntity)e.Item);
            this._invoiceNotes.AddButtonClick += (s, e) => this.ViewModel.AddNewInvoiceNote();
            tableView.Sections.Add(this._invoiceNotes);

            // The activity log section holds a single button that opens the log. Its visibility is
            // set in OnBind.
            this._activityLog = new TableViewSection(this.Context, AppStrings.ActivityLogTitle)
            {
                new ListButton(this.Context, SystemButtonType.Default, AppStrings.ViewLogMessage, () =>
                {
                    this.ViewModel.ViewActivityLog();
                }).SetAutomationIdForView("ActivityLog")
            };
            tableView.Sections.Add(this._activityLog);
        }

        private void UpdateToolBarButtons()
        {
            // Both lists are built from scratch on every call and then replace the toolbar's views
            // wholesale, so no button from an earlier state survives.
            var rightButtonViews = new List<ToolBarButton>();
            var leftButtonViews = new List<ToolBarButton>();

            // In edit mode the right side gets Save and the left side Cancel. Otherwise a Back
            // button is added on the left only when the workspace has views, so the left side
            // never holds more than one button.
            if (this.ViewModel.AllowSave)
            {
                var saveButton = new ToolBarButton(this.Context, SystemButtonType.Save, AppStrings.Save, () =>
                {
                    this.ViewModel.Save();
                });
                rightButtonViews.Add(saveButton);
                saveButton.SetAutomationId("Save");
            }
            else
            {
                if (this.Workspace.Views.Any())
                {
                    var backButton = new ToolBarButton(this.Context, SystemButtonType.Back, () =>
                    {
                        this.ViewModel.CloseView();
                    });
                    leftButtonViews.Add(backButton);
                    backButton.SetAutomationId("Back");
                }
            }

            if (this.ViewModel.AllowApprove)
            {
                // Phones use the view model's ApproveCaption, and other device types use the fixed
                // approve-invoice caption.
                var approveValue = this.DeviceType == DeviceType.Phone ? this.ViewModel.ApproveCaption : AppStrings.ApproveInvoice;

                var approveButton = new ToolBarButton(
                    this.Context, 
                    SystemButtonType.Success, 
                    approveValue, 
                    () => this.ViewModel.Approve());
                rightButtonViews.Add(approveButton);

                approveButton.SetAutomationId("Approve");
            }
            else if (this.ViewModel.Invoice.Status == (int)InvoiceStatus.Approved)
            {
                var emailButton = new ToolBarButton(this.Context, SystemButtonType.Success, AppStrings.EmailInvoiceCaption, () => { this.ViewModel.Email(false); });
                rightButtonViews.Add(emailButton);

                emailButton.SetAutomationId("Email");
            }

            // The options button is always present. The preview button follows it whenever the
            // status is not Draft. For example, an approved invoice not being edited, with views
            // in the workspace, gets Back on the left and Email, Options and Preview on the right.
            var optionsButton = new ToolBarButton(this.Context, SystemButtonType.Action, () =>
            {
                this.ViewModel.ShowOptions();
            });
            rightButtonViews.Add(optionsButton);
            optionsButton.SetAutomationId("Options");

            if (this.ViewModel.Invoice.Status != (int)InvoiceStatus.Draft)
            {
                var printPreviewButton = new ToolBarButton(this.Context, SystemButtonType.Preview, () =>
                {
                    this.ViewModel.Print();
                });
                rightButtonViews.Add(printPreviewButton);

                printPreviewButton.SetAutomationId("Preview");
            }

            if (this.ViewModel.AllowSave)
            {
                var cancelButton = new ToolBarButton(this.Context, SystemButtonType.Cancel, () =>
                {
                    this.ViewModel.Cancel();
                });
                leftButtonViews.Add(cancelButton);
                cancelButton.SetAutomationId("Cancel");
            }

            // Right buttons appear in insertion order: Save, Approve or Email, Options, Preview.
            this.ToolBar.RightViews = rightButtonViews;
            this.ToolBar.LeftViews = leftButtonViews;
        }

        private void UpdateToolBarTitle()
        {
            // Only phones bind a title, and on other devices the toolbar title is left untouched.
            if (this.DeviceType != DeviceType.Phone)
            {
                return;
            }

            // Existing toolbar bindings are cleared and the title reset first, so a phone in
            // landscape ends up with no title and repeated calls do not pile up bindings.
            this.ToolBar.LegacyBindings.Clear();
            this.ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait)
            {
                this.ToolBar.LegacyBindings.Add("Title", this.ViewModel, nameof(this.ViewModel.Invoice) + "." + nameof(this.ViewModel.Invoice.InvoiceNumberAndStatusCaption), LegacyBindingMode.AggressiveTargetToSource);
            }
        }

        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // Flattens all sections into their items in table order and takes the first
            // ListItemView that reports HasErrors. Items of other types are skipped by OfType.
            var firstErrorControl = this.TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().Where(item => item.HasErrors).FirstOrDefault();

            // If no control reports an error, focus and scroll position are left unchanged.
            if (firstErrorControl == null)
            {
                return;
            }

            // Focus is cleared before the smooth scroll to the first control with an error.
            this.ClearCurrentFocus();
            this.TableView.SmoothScrollToItem(firstErrorControl);
        }

        private void OnInvoiceStateChanged(object sender, EventArgs e)
        {
            // The payment sections are built only for an invoice that takes payments, so an invoice
            // approved on this screen gets its table built and bound again (which sets the toolbar).
            if (this.ViewModel.ArePaymentsAvailable && this._invoicePayments == null)
            {
                // Unbinding first detaches the view model handlers, so the OnBind that follows
                // attaches them only once. Every section is removed so that InitializeTableView
                // adds to an empty table instead of appending a second copy.
                this.OnUnbind();
                while (this.TableView.Sections.Count > 0)
                    this.TableView.Sections.RemoveAt(0);
                this.InitializeTableView(this.TableView);
                this.OnBind();
                return;
            }

            // For any other state change only the toolbar is rebuilt, so Save, Approve, Email and
            // Preview reflect the new flags and status.
            this.UpdateToolBarButtons();
        }

        /// <inheritdoc/>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            // A rotation changes the size, so the phone title binding is reapplied for the new
            // orientation.
            base.OnSizeChanged(w, h, oldw, oldh);

            this.UpdateToolBarTitle();
        }

        /// <inheritdoc/>
        protected override async void OnShow()
        {
            base.OnShow();

            // The && stops RecalculateAndCheckIfTotalChanged from being called on the first show.
            // On later shows it recalculates, and the alert appears only when it reports a changed
            // total.
            if (this._hasLoaded && this.ViewModel.RecalculateAndCheckIfTotalChanged())
            {
                // The method is async void, so _hasLoaded is set only after the alert's await
                // completes, and nothing above waits for it.
                var dialogService = AppContext.GetService<IDialogService>();
                await dialogService.AlertAsync(null, AppStrings.InvoiceTotalChanged, null, false);
            }

            this._hasLoaded = true; // we want this to be false upon open and true after it has loaded.
        }
    }
}
