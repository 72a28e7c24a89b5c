/*
 * Shows one estimate as a scrolling table of sections on Android and keeps those sections bound to
 * the view model and its estimate. InitializeTableView builds the fixed sections and controls, and
 * OnBind then wires their bindings, subscribes to view-model events and builds the toolbar. Line
 * groups get their own header, lines and totals sections, inserted just after the ungrouped-lines
 * section. UpdateEstimateLineTableViewSections rebuilds these group sections whenever the view
 * model reloads, cancels, closes a line editor or finds a changed total. Removed group sections
 * are kept in three stacks and reused, so their views and click handlers are created only once.
 * OnUnbind undoes the event subscriptions made in OnBind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalneTia.Common.Application.TextAssistant.Enums;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JalneTia.Common.Application.TextAssistant;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Quotes;
using Mellatra.Core.Presentation.UserInterfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Detail screen for an estimate, built on the toolbar-plus-table base view. Most controls are
    /// fields because OnBind, which runs after InitializeTableView, attaches bindings to the same
    /// instances that InitializeTableView created.
    /// </summary>
    public class EstimateDetailView : ToolBarTableView<EstimateDetailViewModel>
    {
        /// <summary>
        /// Value in dips, converted to pixels and added to the scroll target in
        /// ViewModel_AfterCloseEstimateLineView.
        /// </summary>
        private const int NavAdjustment = 110;
        /// <summary>
        /// Resolved in InitializeServices. InitializeTableView and OnBind both read it to decide
        /// whether the description editor gets the text-assistant styling and hint.
        /// </summary>
        private IFeatureAccessService _featureAccessService;
        private ListSearchablePickListV2 _customer;
        private ListLabelledTextView _customerLocation;
        private ListLabelledTextView _priceGroup;
        private ListDatePicker _date;
        private ListDatePicker _expiryDate;
        private ListLabelledEditText _customerRef;
        private ListPickList _documentFormat;
        private IMultilineTextEditor _description;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _estimateLinesNoGroupSection;
        private TableViewSection _estimateOptionsWarningTextSection;
        private TableViewListSection _totalsSection;
        private TableViewSection _estimateTotalExcludesOptionsTextSection;
        private TableViewSection _remindersSection;
        private TableViewSection _moreOptionsSection;
        private ListLabelledCheckBoxWithDescription _reminderEmailToggle;
        private ListLabelledCheckBoxWithDescription _reminderSmsToggle;
        private ListButton _editCustomerButton;
        private TableViewSection _termsSection;
        private IMultilineTextEditor _terms;
        private TableViewListSection _estimateNotes;
        private TableViewSection _activityLog;
        private ListLabelledTextView _toBeInvoiced;
        private ListLabelledTextView _invoices;
        private TableViewSection _invoiceSection;
        private TableViewSection _addLineItemSection;
        /// <summary>
        /// Summary card at the top of the table. It is hidden for a new estimate through the
        /// IsNewEstimate binding in BindOverviewCard.
        /// </summary>
        private DetailOverviewControl _overviewControl;
        /// <summary>
        /// False until the first OnShow finishes, so the recalculation check in OnShow is skipped
        /// on the first display and runs on every later one.
        /// </summary>
        private bool _hasLoaded;

        /// <summary>
        /// Group sections currently inserted into the table, in display order. For each group these
        /// are a header, then a lines section, then a totals section when the group is not null.
        /// </summary>
        private List<TableViewSection> _estimateLinesSections = new List<TableViewSection>();
        /// <summary>
        /// Lines sections taken out of the table by the last rebuild and waiting to be reused by
        /// CreateEstimateLinesSections. Popping from a stack means the most recently removed
        /// instance is reused first.
        /// </summary>
        private Stack<EstimateLinesSection> _cachedEstimateLinesSections = new Stack<EstimateLinesSection>();
        /// <summary>
        /// Header sections waiting for reuse. Each one still holds the single
        /// EstimateLineGroupSectionView, with its click handler, that was added when it was first
        /// created.
        /// </summary>
        private Stack<EstimateLinesHeaderSection> _cachedEstimateLinesHeaderSections = new Stack<EstimateLinesHeaderSection>();
        /// <summary>
        /// Totals sections waiting for reuse, each with its item-view-type handler already
        /// attached.
        /// </summary>
        private Stack<EstimateLinesTotalsSection> _cachedEstimateLinesTotalsSections = new Stack<EstimateLinesTotalsSection>();


        /// <summary>
        /// Binds as soon as it is constructed. OnBind dereferences the control fields, so by this
        /// point InitializeTableView must already have filled them; otherwise the first binding
        /// call throws.
        /// </summary>
        public EstimateDetailView(MainActivity mainActivity, EstimateDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
            OnBind();
        }

        protected override void InitializeServices()
        {
            base.InitializeServices();
            // InitializeTableView reads this service, so this must run before the table is built.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        protected override void OnBind()
        {
            // Subscribes to five view-model events. OnUnbind removes each of them again, so any
            // handler added here needs a matching removal there.
            ViewModel.ShouldShowBanner = true;
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.Saved += OnEstimateSaved;
            ViewModel.Cancelled += ViewModel_Cancelled;
            ViewModel.AfterCloseEstimateLineView += ViewModel_AfterCloseEstimateLineView;
            ViewModel.EstimateReLoaded += ViewModel_EstimateReLoaded;

            // The toolbar buttons depend on AllowSave, AllowApprove, AllowAccept and the cancelled
            // or declined state at this moment. They are rebuilt only after a save, through
            // OnEstimateSaved.
            UpdateToolBarButtons();
            UpdateToolBarTitle();

            BindOverviewCard();

            // Bindings rooted at ViewModel carry the Estimate step in their path, such as
            // "Estimate.CanUpdate". Later bindings that pass ViewModel.Estimate as the source
            // instead use the estimate object present when OnBind runs. Both forms are used
            // throughout this method.
            _customer.LegacyBindings.Add(nameof(_customer.IsAddButtonVisible), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");
            _customer.LegacyBindings.Add(nameof(_customer.SelectedItem), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.Customer)}");
            _customer.LegacyBindings.Add(nameof(_customer.IsEnabled), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");

            _customerLocation.LegacyBindings.Add(nameof(_customerLocation.Text), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CustomerLocation)}.{nameof(ViewModel.Estimate.CustomerLocation.LocationName)}");
            _customerLocation.LegacyBindings.Add(nameof(_customerLocation.IsEnabled), ViewModel.Estimate, nameof(ViewModel.Estimate.CanUpdate));

            _priceGroup.LegacyBindings.Add(nameof(_priceGroup.Text), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.PriceGroup)}.{nameof(ViewModel.Estimate.PriceGroup.Description)}");
            _priceGroup.LegacyBindings.Add(nameof(_priceGroup.IsEnabled), ViewModel.Estimate, nameof(ViewModel.Estimate.CanUpdate));

            _date.LegacyBindings.Add(nameof(_date.Value), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.EstimateDate)}");
            _date.LegacyBindings.Add(nameof(_date.IsEnabled), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");

            _expiryDate.LegacyBindings.Add(nameof(_expiryDate.Value), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.ExpiryDate)}");
            _expiryDate.LegacyBindings.Add(nameof(_expiryDate.IsEnabled), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");

            _customerRef.LegacyBindings.Add(nameof(_customerRef.Text), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CustomerRef)}");
            _customerRef.LegacyBindings.Add(nameof(_customerRef.IsEnabled), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");

            // Only staff whose role can access settings see the add button for new document
            // formats. This is read once at bind time and is not bound.
            _documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
            _documentFormat.LegacyBindings.Add(nameof(_documentFormat.SelectedItem), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.DocumentFormat)}");
            _documentFormat.LegacyBindings.Add(nameof(_documentFormat.IsEnabled), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");

            _description.LegacyBindings.Add(nameof(_description.Text), ViewModel.Estimate, $"{nameof(ViewModel.Estimate.FormattedDescription)}");
            _description.LegacyBindings.Add(nameof(_description.IsEnabled), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");
            // The entry size follows whether Description has content, through the converter, while
            // the displayed text comes from FormattedDescription.
            _description.LegacyBindings.Add(nameof(_description.EntrySize), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.Description)}", LegacyBindingMode.OneWay, new StringHasContentToMultilineEntrySizeTypeConverter());
            // With the rich text assistant available, an estimate that can be updated shows the
            // sparkle image and the generate-description placeholder. Otherwise it shows no image
            // and an empty hint, through the true and false values of the two converters.
            if (_featureAccessService.IsRichTextAssistantAvailable())
            {
                _description.LegacyBindings.Add(nameof(_description.HintImage), ViewModel.Estimate, $"{nameof(ViewModel.Estimate.CanUpdate)}", LegacyBindingMode.OneWay, new BooleanToObjectConverter(ImageSourceHelper.SparkleIcon, null));
                _description.LegacyBindings.Add(nameof(_description.Hint), ViewModel.Estimate, $"{nameof(ViewModel.Estimate.CanUpdate)}", LegacyBindingMode.OneWay, new BooleanToStringConverter(AppStrings.TextAssistantGenerateDescriptionPlaceholderText, string.Empty));
            }
            // The view model is handed to the editor as the generator it calls for
            // assistant-written descriptions.
            _description.TextAssistantDescriptionGenerator = ViewModel;

            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.LegacyBindings.Add(nameof(_taxCalculationMethod.SelectedItem), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.TaxCalculationMethod)}");
            _taxCalculationMethod.LegacyBindings.Add(nameof(_taxCalculationMethod.IsEnabled), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdate)}");

            // The "no items" hint for ungrouped lines shows only when the estimate cannot be
            // updated, because the converter inverts CanUpdate.
            _estimateLinesNoGroupSection.LegacyBindings.Add(nameof(_estimateLinesNoGroupSection.IsNoItemsHintVisible), ViewModel.Estimate, nameof(ViewModel.Estimate.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());

            // The add-line button section is hidden when the estimate cannot be updated.
            _addLineItemSection.LegacyBindings.Add(nameof(_addLineItemSection.IsVisible), ViewModel.Estimate, nameof(ViewModel.Estimate.CanUpdate));
            _estimateOptionsWarningTextSection.LegacyBindings.Add(nameof(_estimateOptionsWarningTextSection.IsVisible), ViewModel.Estimate, nameof(ViewModel.Estimate.HasOptionalSections));
            _estimateTotalExcludesOptionsTextSection.LegacyBindings.Add(nameof(_estimateTotalExcludesOptionsTextSection.IsVisible), ViewModel, nameof(ViewModel.ShowOptionsTotalWarning));
            _totalsSection.LegacyBindings.Add(nameof(_totalsSection.ItemsSource), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.TotalItems)}", LegacyBindingMode.OneWay);

            _remindersSection.LegacyBindings.Add(nameof(_remindersSection.IsVisible), ViewModel, nameof(ViewModel.IsReminderSectionVisible), LegacyBindingMode.OneWay);

            _reminderEmailToggle.LegacyBindings.Add(nameof(_reminderEmailToggle.Description), ViewModel, nameof(ViewModel.ReminderEmailToggleHint), LegacyBindingMode.OneWay);
            _reminderEmailToggle.LegacyBindings.Add(nameof(_reminderEmailToggle.IsDescriptionErrorColour), ViewModel, nameof(ViewModel.IsReminderEmailToggleHintError), LegacyBindingMode.OneWay);
            _reminderEmailToggle.LegacyBindings.Add(nameof(_reminderEmailToggle.IsVisible), ViewModel, nameof(ViewModel.IsReminderEmailToggleVisible), LegacyBindingMode.OneWay);
            _reminderEmailToggle.LegacyBindings.Add(nameof(_reminderEmailToggle.IsEnabled), ViewModel, nameof(ViewModel.IsReminderEmailToggleEnabled), LegacyBindingMode.OneWay);
            _reminderEmailToggle.LegacyBindings.Add(nameof(_reminderEmailToggle.IsChecked), ViewModel.Estimate, nameof(ViewModel.Estimate.AutomaticReminderEnabled));

            _reminderSmsToggle.LegacyBindings.Add(nameof(_reminderSmsToggle.Description), ViewModel, nameof(ViewModel.ReminderSmsToggleHint), LegacyBindingMode.OneWay);
            _reminderSmsToggle.LegacyBindings.Add(nameof(_reminderSmsToggle.IsDescriptionErrorColour), ViewModel, nameof(ViewModel.IsReminderSmsToggleHintError), LegacyBindingMode.OneWay);
            _reminderSmsToggle.LegacyBindings.Add(nameof(_reminderSmsToggle.IsVisible), ViewModel, nameof(ViewModel.IsReminderSmsToggleVisible), LegacyBindingMode.OneWay);
            _reminderSmsToggle.LegacyBindings.Add(nameof(_reminderSmsToggle.IsEnabled), ViewModel, nameof(ViewModel.IsReminderSmsToggleEnabled), LegacyBindingMode.OneWay);
            _reminderSmsToggle.LegacyBindings.Add(nameof(_reminderSmsToggle.IsChecked), ViewModel.Estimate, nameof(ViewModel.Estimate.CustomerSMSReminderEnabled));

            // Editing customer contact details is possible only after a customer has been chosen.
            _editCustomerButton.LegacyBindings.Add(nameof(_editCustomerButton.IsEnabled), ViewModel.Estimate, nameof(ViewModel.Estimate.HasCustomer));

            // Builds the group sections once at bind time. The same method rebuilds them later
            // from the event handlers and from OnShow.
            UpdateEstimateLineTableViewSections();

            _invoiceSection.LegacyBindings.Add(nameof(_invoiceSection.IsVisible), ViewModel, nameof(ViewModel.ShouldShowInvoiceSection), LegacyBindingMode.OneWay);
            _toBeInvoiced.LegacyBindings.Add(nameof(_toBeInvoiced.Text), ViewModel.Estimate, nameof(ViewModel.Estimate.ToBeInvoiced), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            _invoices.LegacyBindings.Add(nameof(_invoices.Text), ViewModel.Estimate, nameof(ViewModel.Estimate.InvoicesCount));

            _terms.LegacyBindings.Add(nameof(_terms.Text), ViewModel.Estimate, $"{nameof(ViewModel.Estimate.Terms)}");
            _terms.LegacyBindings.Add(nameof(_terms.IsEnabled), ViewModel.Estimate, nameof(ViewModel.Estimate.CanUpdate));
            _terms.LegacyBindings.Add(nameof(_terms.EntrySize), ViewModel.Estimate, nameof(ViewModel.Estimate.Terms), LegacyBindingMode.OneWay, new StringHasContentToMultilineEntrySizeTypeConverter());

            _estimateNotes.LegacyBindings.Add(nameof(_estimateNotes.ItemsSource), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.EstimateNotes)}", LegacyBindingMode.OneWay);
            _estimateNotes.LegacyBindings.Add(nameof(_estimateNotes.IsAddButtonVisible), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdateNotes)}", LegacyBindingMode.OneWay);
            // Same inversion as the ungrouped-lines section: the empty-notes hint shows only when
            // notes cannot be updated.
            _estimateNotes.LegacyBindings.Add(nameof(_estimateNotes.IsNoItemsHintVisible), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.CanUpdateNotes)}", LegacyBindingMode.OneWay, new InvertedBooleanConverter());

            // A newly added, unsaved estimate has no activity log to show, so the section is set
            // hidden once here rather than bound.
            _activityLog.IsVisible = ViewModel.Estimate.EntityState != EntityState.Added;
            // Tells the table its sections changed after all the bindings and visibility values
            // above, then scrolls back to the top.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Fills the summary card. The email, call and message buttons are each disabled when the
        /// matching customer field is empty, through the inverted has-content converter. Each
        /// button runs the matching view-model action.
        /// </summary>
        private void BindOverviewCard()
        {
            // The left badge gets its colour here and its text from the EstimateNumber binding
            // below. The right badge gets its whole look from Status.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.MainTitle), ViewModel.Estimate, nameof(ViewModel.Estimate.CustomerContact));
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.RightBadgeProperties), ViewModel.Estimate, nameof(ViewModel.Estimate.Status), LegacyBindingMode.OneWay, new EstimateStatusToBadgePropertiesConverter());
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.LeftBadgeText), ViewModel.Estimate, nameof(ViewModel.Estimate.EstimateNumber));
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.FirstRowOfDetails), ViewModel.Estimate, nameof(ViewModel.Estimate.CustomerSiteAddress));
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.SecondRowOfDetails), ViewModel.Estimate, nameof(ViewModel.Estimate.EstimateDate), LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Short));
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.FirstButtonDisabled), ViewModel.Estimate, nameof(ViewModel.Estimate.CustomerEmail), LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () => ViewModel.Email();
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.SecondButtonDisabled), ViewModel.Estimate, nameof(ViewModel.Estimate.CustomerCallingPhoneNumber), LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => ViewModel.ShowCallingOptions();
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.ThirdButtonDisabled), ViewModel.Estimate, nameof(ViewModel.Estimate.CustomerMobileNumber), LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => ViewModel.ShowMessagingOptions();
            // Gone when IsNewEstimate is true and Visible otherwise, so a new estimate shows no
            // summary card.
            _overviewControl.LegacyBindings.Add(nameof(_overviewControl.Visibility), ViewModel.Estimate, nameof(ViewModel.Estimate.IsNewEstimate), LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible));
        }

        /// <summary>
        /// Removes the same five event handlers that OnBind added, then lets the base class finish
        /// unbinding.
        /// </summary>
        protected override void OnUnbind()
        {
            ViewModel.ShouldShowBanner = true;
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            ViewModel.Saved -= OnEstimateSaved;
            ViewModel.Cancelled -= ViewModel_Cancelled;
            ViewModel.AfterCloseEstimateLineView -= ViewModel_AfterCloseEstimateLineView;
            ViewModel.EstimateReLoaded -= ViewModel_EstimateReLoaded;

            base.OnUnbind();

        }

        /// <summary>
        /// Left empty: toolbar buttons are set in UpdateToolBarButtons, which OnBind calls.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
        }

        /// <summary>
        /// Builds every fixed section in display order: overview, options warning, estimate fields,
        /// ungrouped lines, add-line button, totals, totals warning, invoices, reminders, more
        /// options, terms, notes and activity log. Group sections are inserted later, after the
        /// ungrouped lines section. Only controls stored in fields can be bound by OnBind.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            var overviewSection = new TableViewSection(Context);
            _overviewControl = new DetailOverviewControl(Context);
            _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
            overviewSection.Add(_overviewControl);
            tableView.Sections.Add(overviewSection);

            _estimateOptionsWarningTextSection = new TableViewSection(Context);
            var infoView = new InfoView(Context) { InfoText = AppStrings.EstimateHasOptionsWarningText };
            _estimateOptionsWarningTextSection.Add(infoView);
            tableView.Sections.Add(_estimateOptionsWarningTextSection);

            var estimateSection = new TableViewSection(Context);
            // Added to the table before its rows are filled. The rows below go into this section
            // in the order they are added.
            tableView.Sections.Add(estimateSection);

            _customer = new ListSearchablePickListV2(Context, AppStrings.Customer).SetAutomationIdForView("Customer");
            _customer.DisplayPath = nameof(CustomerEntity.CustomerName);
            _customer.Hint = AppStrings.Required;
            _customer.SearchHint = AppStrings.SearchForCustomer;
            _customer.NoItemsHint = AppStrings.CustomerNotFound;
            _customer.IsNoItemsHintVisible = true;
            _customer.IsMultiline = true;
            // The picker raises Search with the typed text and receives the matching customers
            // through the callback once the view-model search completes.
            _customer.Search += async (s, e) => e.Callback(await ViewModel.SearchForCustomer(e.SearchText));
            // Each of the three add-customer entry points first takes the picker off the
            // workspace, then starts creating a customer in the view model.
            _customer.AddButtonClick += (s, e) =>
            {
                _customer.PopFromWorkspace(false);
                ViewModel.AddNewCustomer();
            };
            _customer.ListViewItemViewType = typeof(CustomerListItemView);
            _customer.AddButtonType = SystemButtonType.Primary;
            _customer.AddButtonText = AppStrings.CustomerSearchAddButton;
            _customer.IsNoneExistVisible = true;
            _customer.NoneExistTitle = AppStrings.CustomerSearchNoneExistTitle;
            _customer.NoneExistSubtext = AppStrings.CustomerSearchNoneExistSubtext;
            _customer.NoneExistAddButtonText = AppStrings.CustomerSearchNoneExistAddButton;
            _customer.NoneExistAddButtonTap += (s, e) =>
            {
                _customer.PopFromWorkspace(false);
                ViewModel.AddNewCustomer();
            };
            _customer.IsButtonWithSearchTextVisible = true;
            _customer.ButtonWithSearchTextCaption = AppStrings.CustomerSearchAddButtonWithText;
            _customer.ButtonWithSearchTextClick += (s, e) =>
            {
                _customer.PopFromWorkspace(false);
                // This path passes the event arguments to AddNewCustomer, unlike the other two
                // paths.
                ViewModel.AddNewCustomer(e);
            };
            estimateSection.Add(_customer);

            _customerLocation = new ListLabelledTextView(Context, AppStrings.CustomerLocation) { RightItemAccessoryType = ListItemAccessoryType.Arrow }.SetAutomationIdForView("Site");
            // Tapping the site row lets the view model pick a site. The row's text then follows
            // the CustomerLocation binding set in OnBind.
            _customerLocation.Click += (sender, args) => ViewModel.SelectCustomerSite();
            estimateSection.Add(_customerLocation);

            _date = new ListDatePicker(Context, AppStrings.EstimateDate).SetAutomationIdForView("Date");
            _date.Hint = AppStrings.Required;
            estimateSection.Add(_date);

            _expiryDate = new ListDatePicker(Context, AppStrings.ExpiryDate).SetAutomationIdForView("ExpiryDate");
            _expiryDate.Hint = AppStrings.Required;
            estimateSection.Add(_expiryDate);

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference).SetAutomationIdForView("Reference");
            _customerRef.Orientation = Orientation.Vertical;
            estimateSection.Add(_customerRef);

            _description = new ListLabelledRichTextCompactEditor(Context, AppStrings.Description, AppStrings.Optional).SetAutomationIdForView("Description");
            _description.TextAssistantEntityType = EntityType.Quote;
            _description.TextAssistantTaskContext = TaskContext.Description;
            _description.IsMultiline = true;
            _description.EntrySize = MultilineEntrySize.Large;
            _description.Orientation = Orientation.Vertical;
            // The same feature check appears in OnBind, which sets the hint image and text that
            // these colours style.
            if (_featureAccessService.IsRichTextAssistantAvailable())
            {
                _description.HintColour = ColorHelper.Slate;
                _description.HintImageColour = ColorHelper.Coal;
            }
            // The editor is an interface, so its platform view is fetched with GetView to be
            // placed in the section.
            estimateSection.Add(_description.GetView());

            // The section's own add button is hidden. Lines are added through the separate
            // add-line button section created next. This section is also the point after which
            // group sections are inserted.
            _estimateLinesNoGroupSection = new TableViewListSection(Context, AppStrings.EstimateLines, true) { IsAddButtonVisible = false };
            _estimateLinesNoGroupSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateLineListItemView);
            // Items in this section are estimate lines, so the cast to EstimateLineEntity matches
            // what the bound EstimateLinesWithNoGroup supplies.
            _estimateLinesNoGroupSection.ItemClick += (s, e) => ViewModel.EditEstimateLine((EstimateLineEntity)e.Item);
            tableView.Sections.Add(_estimateLinesNoGroupSection);

            _addLineItemSection = new TableViewSection(Context);
            tableView.Sections.Add(_addLineItemSection);
            var addLineButtonItem =  new ListButton(Context, SystemButtonType.AddItem, AppStrings.AddNewEstimateLine, () => ViewModel.AddNewEstimateLine()).SetAutomationIdForView("AddNewQuoteLineButton");
            _addLineItemSection.Add(addLineButtonItem);

            _totalsSection = new TableViewListSection(Context, AppStrings.EstimateTotals, true);
            _totalsSection.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
            tableView.Sections.Add(_totalsSection);

            _estimateTotalExcludesOptionsTextSection = new TableViewSection(Context);
            var infoTotalView = new InfoView(Context) { InfoText = AppStrings.EstimateHasOptionsTotalWarningText };
            _estimateTotalExcludesOptionsTextSection.Add(infoTotalView);
            tableView.Sections.Add(_estimateTotalExcludesOptionsTextSection);

            _invoiceSection = new TableViewSection(Context, AppStrings.Invoices);
            tableView.Sections.Add(_invoiceSection);

            _toBeInvoiced = new ListLabelledTextView(Context, AppStrings.ToBeInvoiced);
            // Shown read-only. Its text is the ToBeInvoiced currency value bound in OnBind.
            _toBeInvoiced.IsEnabled = false;
            _invoiceSection.Add(_toBeInvoiced);

            _invoices = new ListLabelledTextView(Context, AppStrings.Invoices);
            _invoices.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            _invoices.Enabled = true;
            // Tapping the invoice count opens the invoice selection in the view model.
            _invoices.ItemClick += (object sender, EventArgs e) => ViewModel.SelectInvoices();
            _invoiceSection.Add(_invoices);

            _remindersSection = new TableViewSection(Context, AppStrings.QuoteReminders);

            _reminderEmailToggle = new ListLabelledCheckBoxWithDescription(Context, AppStrings.EstimateReminderEmailToggleText).SetAutomationIdForView("EmailReminderToggle");
            _remindersSection.Add(_reminderEmailToggle);

            _reminderSmsToggle = new ListLabelledCheckBoxWithDescription(Context, AppStrings.EstimateReminderSMSToggleText).SetAutomationIdForView("TextReminderToggle");
            _remindersSection.Add(_reminderSmsToggle);

            // The cast keeps the field typed as ListButton after SetAutomationIdForView.
            _editCustomerButton = (ListButton)new ListButton(Context, SystemButtonType.Default, AppStrings.EditCustomerContactDetails, () => ViewModel.QuickEditCustomer()).SetAutomationIdForView("EditCustomerButton");
            _remindersSection.Add(_editCustomerButton);

            tableView.Sections.Add(_remindersSection);

            _moreOptionsSection = new TableViewSection(Context, AppStrings.MoreOptions);
            _documentFormat = new ListPickList(Context, AppStrings.DocumentFormat).SetAutomationIdForView("DocumentTheme");
            // Evaluated each time the picker needs its items, so Refresh after adding a format
            // picks up the new list.
            _documentFormat.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats;
            _documentFormat.DisplayPath = nameof(DocumentFormatEntity.Description);
            // The picker is refreshed only when the view model reports that a format was added.
            _documentFormat.AddButtonClick = async (object sender, EventArgs args) =>
            {
                if (await ViewModel.AddNewDocumentFormat())
                {
                    _documentFormat.Refresh();
                }
            };
            _moreOptionsSection.Add(_documentFormat);

            _priceGroup = new ListLabelledTextView(Context, AppStrings.PriceGroup) { RightItemAccessoryType = ListItemAccessoryType.Arrow, IsMultiline = true }.SetAutomationIdForView("PricingLevel");
            _priceGroup.Click += (sender, args) => ViewModel.SelectPricingLevel();
            _moreOptionsSection.Add(_priceGroup);

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId).SetAutomationIdForView("TaxCalculationMethod");
            _taxCalculationMethod.DisplayPath = nameof(TaxCalculationMethod.Description);
            _moreOptionsSection.Add(_taxCalculationMethod);

            tableView.Sections.Add(_moreOptionsSection);

            _termsSection = new TableViewSection(Context, AppStrings.Terms);
            _terms = new ListLabelledRichTextCompactEditor(Context, string.Empty, AppStrings.Optional).SetAutomationIdForView("Terms");
            _terms.IsMultiline = true;
            _terms.EntrySize = MultilineEntrySize.Large;
            _terms.Orientation = Orientation.Vertical;
            _termsSection.Add(_terms.GetView());
            tableView.Sections.Add(_termsSection);

            _estimateNotes = new TableViewListSection(Context, AppStrings.EstimateNotes, false).SetAutomationIdForAddButton("AddNewNote");
            _estimateNotes.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateNoteListItemView);
            _estimateNotes.ItemClick += (s, e) => ViewModel.EditEstimateNote((EstimateNoteEntity)e.Item);
            _estimateNotes.AddButtonText = AppStrings.AddNewEstimateNote;
            _estimateNotes.AddButtonClick += (s, e) => ViewModel.AddNewEstimateNote();
            _estimateNotes.NoItemsHint = AppStrings.NoEstimateNotes;
            tableView.Sections.Add(_estimateNotes);

            // Holds a single button that opens the activity log. OnBind hides it for estimates
            // that are still being added.
            _activityLog = new TableViewSection(Context, AppStrings.ActivityLogTitle) { new ListButton(Context, SystemButtonType.Default, AppStrings.ViewLogMessage, () => ViewModel.ViewActivityLog()).SetAutomationIdForView("ActivityLog") };
            tableView.Sections.Add(_activityLog);
        }

        /// <summary>
        /// Replaces every group section with freshly filled ones, reusing cached instances.
        /// Item-changed notifications are suspended for the whole rebuild and resumed in finally,
        /// so the table is told about the change once, even if a step throws.
        /// </summary>
        private void UpdateEstimateLineTableViewSections()
        {
            // Refresh top section that contains estimate lines with no group.
            _estimateLinesNoGroupSection.ItemsSource = ViewModel.Estimate.EstimateLinesWithNoGroup;

            TableView.SuspendItemsChanged();

            try
            {
                // Remove the estimate line sections.
                foreach (var section in _estimateLinesSections.ToList())
                {
                    TableView.Sections.Remove(section);
                    _estimateLinesSections.Remove(section);

                    // Each removed section goes to the stack for its own type. The list only ever
                    // holds these three nested types, so anything that is not a lines or header
                    // section is a totals section.
                    if (section is EstimateLinesSection estimateLinesSection)
                    {
                        _cachedEstimateLinesSections.Push(estimateLinesSection);
                    }
                    else if (section is EstimateLinesHeaderSection estimateLinesHeaderSection)
                    {
                        _cachedEstimateLinesHeaderSections.Push(estimateLinesHeaderSection);
                    }
                    else
                    {
                        _cachedEstimateLinesTotalsSections.Push((EstimateLinesTotalsSection)section);
                    }
                }

                // Create the sections again to update their bindings.
                foreach (var estimateLineGroup in ViewModel.Estimate.EstimateLineGroups.Where((elg) => elg.EstimateLines.Any()))
                {
                    CreateEstimateLinesSections(estimateLineGroup.EstimateLines, estimateLineGroup, _estimateLinesSections);
                }

                // Add the sections after the blank group section.
                var blankGroupSectionIndex = TableView.Sections.IndexOf(TableView.Sections.First(s => s.GetType() == _estimateLinesNoGroupSection.GetType()));

                // The index is advanced before each insert, so the sections follow that section in
                // list order. For example, with the ungrouped-lines section at index 3 and two
                // groups, the six new sections occupy 4 to 9 and the add-line button section moves
                // to index 10.
                foreach (var section in _estimateLinesSections)
                {
                    blankGroupSectionIndex++;
                    TableView.Sections.Insert(blankGroupSectionIndex, section);
                }
            }
            finally
            {
                TableView.ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Appends one header section, one lines section and, when a group is given, one totals
        /// section to the list passed in. Each is taken from its cache when one is available and
        /// created otherwise. Event handlers are attached only at creation, so reused instances
        /// keep working.
        /// </summary>
        private void CreateEstimateLinesSections(IEnumerable<EstimateLineEntity> estimateLines, EstimateLineGroupEntity estimateLineGroup, List<TableViewSection> sections)
        {
            EstimateLinesHeaderSection headerSection = null;
            if (_cachedEstimateLinesHeaderSections.Count > 0)
            {
                headerSection = _cachedEstimateLinesHeaderSections.Pop();
            }
            else
            {
                // A new header section gets one header view. Its tap opens the group editor for
                // the group stored in the view's Data, so reused headers edit whichever group was
                // assigned most recently.
                headerSection = new EstimateLinesHeaderSection(Context) { IsHeaderVisible = false };
                var estimateLineGroupHeader = new EstimateLineGroupSectionView(Context);
                estimateLineGroupHeader.ItemClick += (sender, e) => { if (sender is EstimateLineGroupSectionView section) ViewModel.EditEstimateLineGroup((EstimateLineGroupEntity)section.Data); };
                headerSection.Add(estimateLineGroupHeader);
            }

            // Item 0 is always the header view added at creation, whether the section is new or
            // reused.
            var headerView = (EstimateLineGroupSectionView)headerSection.Items[0].SetAutomationIdForView("LineGroupSection");
            // Reused views keep the bindings and status of their previous group, so these are
            // cleared before the view is filled for the current group. The lines section is cleared the same way
            // further down.
            headerView.LegacyBindings.Clear();
            headerView.Status = QuoteLineGroupSectionStatus.None;

            // A group title is enabled and clickable. With no group, the generic lines title is
            // shown disabled and Data is cleared.
            if (estimateLineGroup != null)
            {
                headerView.Text = estimateLineGroup.DisplayName;
                headerView.Data = estimateLineGroup;
                headerView.IsEnabled = true;

                // Only optional groups get a status. Accepted takes priority over declined, and an
                // optional group that is neither shows as an option. Non-optional groups keep the
                // None set above.
                if (estimateLineGroup.IsOptional)
                {
                    if (estimateLineGroup.IsOptionAccepted)
                    {
                        headerView.Status = QuoteLineGroupSectionStatus.Accepted;
                    }
                    else if (estimateLineGroup.IsOptionDeclined)
                    {
                        headerView.Status = QuoteLineGroupSectionStatus.Declined;
                    }
                    else
                    {
                        headerView.Status = QuoteLineGroupSectionStatus.Option;
                    }
                }
            }
            else
            {
                headerView.Text = AppStrings.EstimateLines;
                headerView.Data = null;
                headerView.IsEnabled = false;
            }
            sections.Add(headerSection);

            EstimateLinesSection section = null;
            if (_cachedEstimateLinesSections.Count > 0)
            {
                section = _cachedEstimateLinesSections.Pop();
            }
            else
            {
                section = new EstimateLinesSection(Context) { IsHeaderVisible = false };
                section.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateLineListItemView);
                section.ItemClick += (s, e) => ViewModel.EditEstimateLine((EstimateLineEntity)e.Item);
            }
            // A reused section gets the new group's lines in place of the previous group's lines.
            section.ItemsSource = estimateLines;
            section.LegacyBindings.Clear();
            sections.Add(section);

            if (estimateLineGroup != null)
            {
                EstimateLinesTotalsSection estimateLinesTotalsSection = null;
                if (_cachedEstimateLinesTotalsSections.Count > 0)
                {
                    estimateLinesTotalsSection = _cachedEstimateLinesTotalsSections.Pop();
                }
                else
                {
                    estimateLinesTotalsSection = new EstimateLinesTotalsSection(Context);
                    estimateLinesTotalsSection.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
                }

                // Totals come from the group itself, so a section is only built when a group
                // exists.
                estimateLinesTotalsSection.ItemsSource = estimateLineGroup.TotalItems;
                sections.Add(estimateLinesTotalsSection);
            }
        }

        /// <summary>
        /// Rebuilds both toolbar sides from the view model's current permissions. Right-side
        /// buttons keep the order in which they are added.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            var rightButtons = new List<ToolBarButton>();
            var leftButtons = new List<ToolBarButton>();

            // An editable estimate shows Save on the right and Cancel on the left. Otherwise a
            // Back button appears only when the workspace has other views to return to.
            if (ViewModel.AllowSave)
            {
                var saveButton = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, () => ViewModel.Save()).SetAutomationIdForView("Save");
                rightButtons.Add(saveButton);
            }
            else
            {
                if (Workspace.Views.Any())
                {
                    leftButtons.Add(new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.CloseView()).SetAutomationIdForView("Back"));
                }
            }

            if (ViewModel.AllowApprove)
            {
                rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.ApproveEstimate, () => ViewModel.Approve()).SetAutomationIdForView("Approve"));
            }

            if (ViewModel.AllowAccept)
            {
                // Phones show separate Accept and Decline buttons. Other devices show one button
                // that opens the response options.
                if (DeviceType == DeviceType.Phone)
                {
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AcceptEstimate, () => ViewModel.Accept()).SetAutomationIdForView("Accept"));
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Danger, AppStrings.DeclineEstimate, () => ViewModel.Decline()).SetAutomationIdForView("Decline"));
                }
                else
                {
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.EstimateResponse, () => ViewModel.ShowResponseOptions()).SetAutomationIdForView("ShowResponseOptions"));
                }
            }

            // The action button for more options is always present, whatever the estimate's state.
            rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions()).SetAutomationIdForView("ShowOptions"));

            // Preview is left out for a cancelled or declined estimate.
            if (!ViewModel.EstimateIsCancelledOrDeclined)
            {
                rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.Preview()).SetAutomationIdForView("Preview"));
            }

            if (ViewModel.AllowSave)
            {
                leftButtons.Add(new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()).SetAutomationIdForView("Cancel"));
            }

            ToolBar.RightViews = rightButtons;
            ToolBar.LeftViews = leftButtons;
        }

        /// <summary>
        /// Only phones get a toolbar title, and only in landscape. Any earlier title binding is
        /// cleared first, so rotating back to portrait leaves the title empty. OnSizeChanged calls
        /// this so the title follows rotation.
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
                ToolBar.LegacyBindings.Add(nameof(ToolBar.Title), ViewModel, $"{nameof(ViewModel.Estimate)}.{nameof(ViewModel.Estimate.EstimateNumberAndStatusCaption)}", LegacyBindingMode.OneWay);
            }
        }

        /// <summary>
        /// Runs on each display. From the second display on, the view model recalculates the total.
        /// When the total changed, the group sections are rebuilt before the user is told, so the
        /// alert appears over up-to-date figures.
        /// </summary>
        protected override async void OnShow()
        {
            base.OnShow();

            // recalculate the total - in case an edited line entry was interrupted by a device sleep
            if (_hasLoaded && ViewModel.RecalculateAndCheckIfTotalChanged())
            {
                UpdateEstimateLineTableViewSections();
                var dialogService = AppContext.GetService<IDialogService>();
                await dialogService.AlertAsync(null, AppStrings.QuoteTotalChanged);
            }
            _hasLoaded = true;
        }

        /// <summary>
        /// A reloaded estimate can have different groups and lines, so the group sections are
        /// rebuilt.
        /// </summary>
        void ViewModel_EstimateReLoaded(object sender, EventArgs e)
        {
            UpdateEstimateLineTableViewSections();
        }

        /// <summary>
        /// Rebuilds the group sections after the line editor closes. When the event carries true,
        /// it scrolls down toward the estimate totals after 100 ms on the main thread, which gives
        /// the rebuilt table time to lay out.
        /// </summary>
        void ViewModel_AfterCloseEstimateLineView(object sender, EventArgs e)
        {
            UpdateEstimateLineTableViewSections();

            if (e is EventArgs<bool> args && args.Item == true)
            {
                // The target is the totals header's Y minus the screen height plus NavAdjustment
                // in pixels. For example, with the header at 2400, a 1920-pixel screen and 110
                // dips equal to 220 pixels, it scrolls to 700.
                new Handler(Looper.MainLooper).PostDelayed(()
                                                           => TableView.SmoothScrollTo(0, (int)_totalsSection.HeaderView.GetY() - Resources.DisplayMetrics.HeightPixels + GraphicsHelper.ConvertDipsToPixel(NavAdjustment)),
                                                           100);
            }
        }

        /// <summary>
        /// Scrolls to the first row, in section order, that reports errors. When no ListItemView
        /// has errors it does nothing. Focus is cleared first, before the scroll starts.
        /// </summary>
        void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            var firstInvalidItemView = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);
            if (firstInvalidItemView == null)
                return;
            ViewExtensions.ClearCurrentFocus(this);
            TableView.SmoothScrollToItem(firstInvalidItemView);
        }

        void ViewModel_Cancelled(object sender, EventArgs e)
        {
            // Don't want to handle a cancellation when going to quick edit customer form as it will resolve
            // to null and cause a null reference on the binding
            if (DeviceType == DeviceType.Tablet || ViewModel.Estimate.EntityState == EntityState.Detached)
            {
                return;
            }

            UpdateEstimateLineTableViewSections();
        }

        /// <summary>
        /// Saving can change AllowSave, AllowApprove, AllowAccept and the estimate's status, so the
        /// toolbar is rebuilt.
        /// </summary>
        void OnEstimateSaved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// A size change can mean a rotation, so the phone title is re-evaluated for the new
        /// orientation.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        /// <summary>
        /// Nested section types exist so the rebuild can tell the three kinds of group section
        /// apart by type and return each one to its own cache.
        /// </summary>
        private class EstimateLinesSection : TableViewListSection
        {
            public EstimateLinesSection(Context context) : base(context, true)
            {
            }
        }

        /// <summary>
        /// A header section holds the single group header view and draws on a white background.
        /// </summary>
        private class EstimateLinesHeaderSection : TableViewSection
        {
            public EstimateLinesHeaderSection(Context context) : base(context)
            {
                BackgroundColor = ColorHelper.White;
            }
        }

        /// <summary>
        /// Holds a group's total items, shown with TotalItemListItemView once a new instance has
        /// been set up in CreateEstimateLinesSections.
        /// </summary>
        private class EstimateLinesTotalsSection : TableViewListSection
        {
            public EstimateLinesTotalsSection(Context context) : base(context, true)
            {
            }
        }
    }
}
