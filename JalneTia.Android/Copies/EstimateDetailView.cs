/*
 * Builds and drives the Android detail screen for one estimate. It lays out a scrolling table of
 * sections (overview card, details form, ungrouped lines, totals, reminders, invoices, notes,
 * activity log and audit rows) and binds each control to properties of the view model and its
 * Estimate. InitializeTableView must create every control before OnBind attaches bindings and
 * view-model event handlers, and OnUnbind detaches the same handlers. Grouped estimate lines are
 * not fixed sections. UpdateEstimateLineTableViewSections rebuilds them, at bind time and whenever
 * the view model reloads, returns from a line editor or cancels. Removed sections go into per-type
 * stacks so later rebuilds can reuse them. Toolbar buttons, the phone title and coach marks are
 * recomputed as save, size and layout events arrive.
 */
using System;
using System.Collections.Generic;
using JalneTia.Binding;
using JalneTia.Framework;
using JalneTia.Framework.Controls;
using Android.Content;
using System.Linq;
using Android.Views;
using Android.Widget;
using JalneTia.Common;
using System.Collections;

namespace JalneTia
{
    /// <summary>
    /// A table-based view with a toolbar, tied to an EstimateDetailViewModel supplied at
    /// construction.
    /// </summary>
    public class EstimateDetailView : ToolBarTableView<EstimateDetailViewModel>
    {
        /// <summary>
        /// These four read-only rows are only created when the RichText feature is off, and OnBind
        /// only binds them under the same condition.
        /// </summary>
        private ListLabelledTextView _estimateNumber;
        private ListLabelledTextView _status;
        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;
        private ListSearchablePickList _customer = null!;
        private ListPickList _customerLocation = null!;
        private ListPickList _priceGroup = null!;
        private ListDatePicker _date = null!;
        private ListDatePicker _expiryDate = null!;
        private ListLabelledEditText _customerRef = null!;
        private ListPickList _documentFormat = null!;
        private IMultilineTextEditor _description = null!;
        private ListPickList _taxCalculationMethod = null!;
        private TableViewListSection _estimateLinesNoGroupSection = null!;
        private TableViewListSection _totalsSection = null!;
        private TableViewSection _estimateReminderSection = null!;
        private ListLabelledCheckBox _estimateReminderToggle = null!;
        private TableViewListSection _estimateNotes = null!;
        private TableViewSection _activityLog = null!;
        private ListLabelledTextView _toBeInvoiced = null!;
        private ListLabelledTextView _invoices = null!;
        private TableViewSection _invoiceSection = null!;
        private DetailOverviewControl _overviewControl = null!;
        /// <summary>
        /// Header, lines and totals sections currently inserted for estimate line groups, kept so
        /// the next rebuild can remove exactly these from the table.
        /// </summary>
        private List<TableViewSection> _estimateLinesSections = new List<TableViewSection>();
        /// <summary>
        /// Detached group sections kept for reuse, one stack per section type, so rebuilds pop an
        /// existing instance before constructing a new one.
        /// </summary>
        private Stack<EstimateLinesSection> _cachedEstimateLinesSections = new Stack<EstimateLinesSection>();
        private Stack<EstimateLinesHeaderSection> _cachedEstimateLinesHeaderSections = new Stack<EstimateLinesHeaderSection>();
        private Stack<EstimateLinesTotalsSection> _cachedEstimateLinesTotalsSections = new Stack<EstimateLinesTotalsSection>();

        /// <summary>
        /// Reports to the framework that this view may be kept and shown again rather than rebuilt.
        /// </summary>
        public override bool IsCacheable => true;

        /// <summary>
        /// OnBind runs immediately and dereferences the controls built in InitializeTableView, so
        /// those controls must already exist by the time the constructor body runs.
        /// </summary>
        public EstimateDetailView(MainActivity mainActivity, EstimateDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
            OnBind();
        }

        /// <summary>
        /// Wires the view to the view model: event handlers first, then toolbar and overview card,
        /// then one binding per control property. It ends by building the grouped line sections,
        /// refreshing the table and scrolling to the top.
        /// </summary>
        protected override void OnBind()
        {
            ViewModel.ShouldShowBanner = true;
            // Each handler added here is removed in OnUnbind; adding one here without removing it
            // there would keep the view subscribed after unbinding.
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.Saved += OnEstimateSaved;
            ViewModel.Cancelled += ViewModel_Cancelled;
            ViewModel.AfterCloseEstimateLineView += ViewModel_AfterCloseEstimateLineView;
            ViewModel.EstimateReLoaded += ViewModel_EstimateReLoaded;


            UpdateToolBarButtons();
            UpdateToolBarTitle();
            BindOverviewCard();
            
            // The same feature check used when the controls were created, so these bindings only
            // touch rows that exist.
            if (!AppSettings.IsFeatureEnabled(Feature.RichText))
            {
                _estimateNumber.Bindings.Add("Text", ViewModel, "Estimate.EstimateNumber");
                _status.Bindings.Add("Text", ViewModel, "Estimate.StatusCaption");
                _createdBy.Bindings.Add("Text", ViewModel, "Estimate.CreatedBy");
                _createdOn.Bindings.Add("Text", ViewModel, "Estimate.CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Date));
            }

            // Most editable fields pair a value binding with an IsEnabled binding to
            // Estimate.CanUpdate, so the whole form becomes read-only when the estimate cannot be
            // updated.
            _customer.Bindings.Add("IsAddButtonVisible", ViewModel, "Estimate.CanUpdate");
            _customer.Bindings.Add("SelectedItem", ViewModel, "Estimate.Customer");
            _customer.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            // Locations come from the currently selected customer, so changing the customer
            // changes the choices offered here.
            _customerLocation.Bindings.Add("ItemsSource", ViewModel, "Estimate.Customer.CustomerLocations");
            _customerLocation.Bindings.Add("SelectedItem", ViewModel, "Estimate.CustomerLocation");
            _customerLocation.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            _customerLocation.Bindings.Add("IsAddButtonVisible", ViewModel, "Estimate.CanUpdate");
            _priceGroup.Bindings.Add("SelectedItem", ViewModel, "Estimate.PriceGroup");
            _priceGroup.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            _date.Bindings.Add("Value", ViewModel, "Estimate.EstimateDate");
            _date.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            _expiryDate.Bindings.Add("Value", ViewModel, "Estimate.ExpiryDate");
            _expiryDate.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            _customerRef.Bindings.Add("Text", ViewModel, "Estimate.CustomerRef");
            _customerRef.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            // Whether the document format picker offers an add button depends on the staff
            // member's role settings access, set once at bind time rather than bound.
            _documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
            _documentFormat.Bindings.Add("SelectedItem", ViewModel, "Estimate.DocumentFormat");
            _documentFormat.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            // The source here is the Estimate itself, so the path is a bare property name chosen
            // by GetEstimateDescriptionBinding. SetupCoachMarks is passed as the update callback
            // so coach marks can be placed again after the text changes.
            _description.Bindings.AddWithUpdateCallback("Text", ViewModel.Estimate, GetEstimateDescriptionBinding(), SetupCoachMarks);
            _description.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");

            // With rich text, the editor's entry size follows whether the description has content,
            // converted to a multiline entry size.
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.RichText))
            {
                _description.Bindings.Add(
                "EntrySize",
                ViewModel,
                "Estimate.Description",
                BindingMode.OneWay,
                new StringHasContentToMultilineEntrySizeTypeConverter());
            }

            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel, "Estimate.TaxCalculationMethod");
            _taxCalculationMethod.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            // The add button shows when the estimate can be updated, and the inverted converter
            // shows the no-items hint only when it cannot, so an editable estimate with no lines
            // shows the add button instead of the hint.
            _estimateLinesNoGroupSection.Bindings.Add("IsAddButtonVisible", ViewModel.Estimate, "CanUpdate", BindingMode.OneWay);
            _estimateLinesNoGroupSection.Bindings.Add("IsNoItemsHintVisible", ViewModel.Estimate, "CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());
            _totalsSection.Bindings.Add("ItemsSource", ViewModel, "Estimate.TotalItems", BindingMode.OneWay);
            _estimateReminderSection.Bindings.Add("IsVisible", ViewModel, "ShowEstimateReminders", BindingMode.OneWay);
            _estimateReminderToggle.Bindings.Add("IsChecked", ViewModel.Estimate, "AutomaticReminderEnabled");
            _estimateReminderToggle.Bindings.Add("IsEnabled", ViewModel.Estimate, "CanUpdateReminder");
            // Grouped line sections need the Estimate's groups, so they are built here after the
            // other bindings exist.
            UpdateEstimateLineTableViewSections();

            _invoiceSection.Bindings.Add("IsVisible", ViewModel, "ShouldShowInvoiceSection", BindingMode.OneWay);
            _toBeInvoiced.Bindings.Add("Text", ViewModel, "Estimate.ToBeInvoiced", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            _invoices.Bindings.Add("Text", ViewModel, "Estimate.InvoicesCount");

            _estimateNotes.Bindings.Add("ItemsSource", ViewModel, "Estimate.EstimateNotes", BindingMode.OneWay);
            _estimateNotes.Bindings.Add("IsAddButtonVisible", ViewModel, "Estimate.CanUpdateNotes", BindingMode.OneWay);
            _estimateNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel, "Estimate.CanUpdateNotes", BindingMode.OneWay, new InvertedBooleanConverter());
            // Set once rather than bound: a new estimate has no activity log to view, so the
            // section is hidden for EntityState.New.
            _activityLog.IsVisible = (ViewModel.Estimate.EntityState != EntityState.New);

            // Tells the table its content changed after all bindings and sections are in place,
            // then resets the scroll position.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Fills the summary card at the top: a fixed left badge, customer contact as the title, a
        /// status badge, number, site address and long-form date. It also sets up three contact
        /// buttons.
        /// </summary>
        void BindOverviewCard()
        {
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.Bindings.Add("MainTitle", ViewModel.Estimate, "CustomerContact");
            
            _overviewControl.Bindings.Add("RightBadgeProperties", ViewModel.Estimate, "Status", BindingMode.OneWay, new EstimateStatusToBadgePropertiesConverter());
            _overviewControl.Bindings.Add("LeftBadgeText", ViewModel.Estimate, "EstimateNumber");
            _overviewControl.Bindings.Add("FirstRowOfDetails", ViewModel.Estimate, "CustomerSiteAddress");
            _overviewControl.Bindings.Add("SecondRowOfDetails", ViewModel.Estimate, "EstimateDate", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.LongDate));
            
            // Each contact button gets a disabled state from an inverted has-content converter on
            // its customer field, plus a tap action that calls the matching view-model method.
            _overviewControl.Bindings.Add("FirstButtonDisabled", ViewModel.Estimate, "CustomerEmail", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            // Email is called with false; the view model decides what that flag means.
            _overviewControl.FirstButtonTapped = () => ViewModel.Email(false);

            _overviewControl.Bindings.Add("SecondButtonDisabled", ViewModel.Estimate, "CustomerCallingPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => ViewModel.ShowCallingOptions();

            _overviewControl.Bindings.Add("ThirdButtonDisabled", ViewModel.Estimate, "CustomerMobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => ViewModel.ShowMessagingOptions();

            // Card visibility is driven by IsNewEstimate through a converter built with Gone and
            // Visible.
            _overviewControl.Bindings.Add("Visibility", ViewModel.Estimate, "IsNewEstimate", BindingMode.OneWay, new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible));
        }

        /// <summary>
        /// Returns the Estimate property name that the description control binds to. With
        /// FormattedDescription off it returns "Description", otherwise "FormattedDescription".
        /// </summary>
        private string GetEstimateDescriptionBinding()
        {
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.FormattedDescription))
            {
                return nameof(ViewModel.Estimate.Description);
            }

            return nameof(ViewModel.Estimate.FormattedDescription);
        }

        /// <summary>
        /// Undoes the subscriptions made in OnBind before handing over to the base unbinding.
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
        /// Left empty; toolbar content is set later by UpdateToolBarButtons once the view model is
        /// known.
        /// </summary>
        protected override void InitializeToolBar(Framework.Controls.ToolBar toolBar)
        {
        }

        /// <summary>
        /// Creates every section and control in display order. Indexes 0 to 3 are the overview
        /// card, details, ungrouped lines and totals, and UpdateEstimateLineTableViewSections
        /// relies on that order when it inserts group sections at index 3.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            var overviewCard = new TableViewSection(Context);
            _overviewControl = new DetailOverviewControl(Context);
            _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
            overviewCard.Add(_overviewControl);
            tableView.Sections.Add(overviewCard);

            var detailSection = new TableViewSection(Context, AppStrings.EstimateDetails);
            tableView.Sections.Add(detailSection);
            // Estimate number and status rows are only added without RichText; OnBind binds them
            // only under the same condition.
            if (!AppSettings.IsFeatureEnabled(Feature.RichText))
            {
                _estimateNumber = new ListLabelledTextView(Context, AppStrings.EstimateNumber);
                _estimateNumber.IsEnabled = false;
                detailSection.Add(_estimateNumber);
                _status = new ListLabelledTextView(Context, AppStrings.EstimateStatus);
                _status.IsEnabled = false;
                detailSection.Add(_status);
            }

            _customer = new ListSearchablePickList(Context, AppStrings.Customer);
            _customer.DisplayPath = "CustomerName";
            _customer.Hint = AppStrings.Required;
            _customer.SearchHint = AppStrings.SearchForCustomer;
            _customer.NoItemsHint = AppStrings.CustomerNotFound;
            _customer.IsNoItemsHintVisible = true;
            _customer.IsMultiline = true;
            // The picker raises Search with the typed text; the lambda awaits the view model's
            // search and hands the results back through the event's callback.
            _customer.Search += async (object s, SearchItemsEventArgs e) =>
            {
                var source = await ViewModel.SearchForCustomer(e.SearchText);
                e.Callback(source);
            };
            _customer.AddButtonClick += (object s, EventArgs e) =>
            {
                // The picker is popped from the workspace before the view model starts adding a
                // customer.
                _customer.PopFromWorkspace(false);
                ViewModel.AddNewCustomer();
            };
            _customer.ListViewItemViewType = typeof(CustomerListItemView);
            _customer.UserCoachMarkForPlusButton = ViewModel.CreateAddCustomerToolTip();
            detailSection.Add(_customer);

            _customerLocation = new ListPickList(Context, AppStrings.CustomerLocation);
            _customerLocation.DisplayPath = "LocationName";
            _customerLocation.IsMultiline = true;
            // Allows clearing the location, so an estimate can have a customer with no location
            // selected.
            _customerLocation.AllowUnselect = true;
            _customerLocation.AddButtonClick += (object s, EventArgs e) =>
            {
                _customerLocation.PopFromWorkspace(false);
                ViewModel.AddNewCustomerLocation();
            };
            detailSection.Add(_customerLocation);

            _priceGroup = new ListPickList(Context, AppStrings.PriceGroup);
            _priceGroup.ItemsSource = MellatraDomainContext.Default.ActivePriceGroups;
            _priceGroup.DisplayPath = "Description";
            detailSection.Add(_priceGroup);

            _date = new ListDatePicker(Context, AppStrings.EstimateDate);
            _date.Hint = AppStrings.Required;
            detailSection.Add(_date);

            _expiryDate = new ListDatePicker(Context, AppStrings.ExpiryDate);
            _expiryDate.Hint = AppStrings.Required;
            detailSection.Add(_expiryDate);

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference);
            _customerRef.Orientation = Android.Widget.Orientation.Vertical;
            detailSection.Add(_customerRef);

            _documentFormat = new ListPickList(Context, AppStrings.DocumentFormat);
            // Given as a function rather than a fixed list, so the picker asks for the active
            // formats when it needs them.
            _documentFormat.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats;
            _documentFormat.DisplayPath = "Description";
            _documentFormat.AddButtonClick = async (sender, args) =>
            {
                // Refresh runs only when the view model reports that a format was added, so a
                // cancelled add leaves the list as is.
                if (await ViewModel.AddNewDocumentFormat())
                {
                    _documentFormat.Refresh();
                }
            };
            detailSection.Add(_documentFormat);

            // RichText chooses a compact rich-text editor; otherwise the factory supplies the
            // control. Both are used through IMultilineTextEditor, and GetView gives the Android
            // view to add.
            _description = FeatureToggleHelper.IsFeatureEnabled(Feature.RichText) ? _description = new ListLabelledRichTextCompactEditor(Context, AppStrings.Description, AppStrings.Optional) : MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description);
            _description.IsMultiline = true;
            _description.EntrySize = MultilineEntrySize.Large;
            _description.Orientation = Android.Widget.Orientation.Vertical;
            detailSection.Add(_description.GetView());

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId);
            _taxCalculationMethod.DisplayPath = "Description";
            detailSection.Add(_taxCalculationMethod);

            // Holds lines that belong to no group. Tapping a row edits that line and the add
            // button adds a new line; group sections are inserted right after this one.
            _estimateLinesNoGroupSection = new TableViewListSection(Context, AppStrings.EstimateLines, true);
            _estimateLinesNoGroupSection.AddButtonText = AppStrings.AddNewEstimateLine;
            _estimateLinesNoGroupSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateLineListItemView);
            _estimateLinesNoGroupSection.ItemClick += (s, e) => ViewModel.EditEstimateLine((EstimateLineEntity)e.Item);
            _estimateLinesNoGroupSection.AddButtonClick += (s, e) => ViewModel.AddNewEstimateLine();
            tableView.Sections.Add(_estimateLinesNoGroupSection);

            _totalsSection = new TableViewListSection(Context, AppStrings.EstimateTotals, true);
            _totalsSection.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
            tableView.Sections.Add(_totalsSection);

            _estimateReminderToggle = new ListLabelledCheckBox(Context, AppStrings.EstimateReminderToggleText);
            // The reminder section holds only the toggle, through collection-initializer syntax.
            _estimateReminderSection = new TableViewSection(Context, AppStrings.EstimateReminderTitle) { _estimateReminderToggle };
            tableView.Sections.Add(_estimateReminderSection);

            _invoiceSection = new TableViewSection(Context, AppStrings.Invoices);
            tableView.Sections.Add(_invoiceSection);

            _toBeInvoiced = new ListLabelledTextView(Context, AppStrings.ToBeInvoiced);
            _toBeInvoiced.IsEnabled = false;
            _invoiceSection.Add(_toBeInvoiced);

            _invoices = new ListLabelledTextView(Context, AppStrings.Invoices);
            _invoices.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            // Unlike the read-only rows, the invoices row stays enabled so its tap can open the
            // invoice list.
            _invoices.Enabled = true;
            _invoices.ItemClick += (sender, e) => ViewModel.SelectInvoices();
            _invoiceSection.Add(_invoices);

            _estimateNotes = new TableViewListSection(Context, AppStrings.EstimateNotes, true);
            _estimateNotes.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateNoteListItemView);
            _estimateNotes.ItemClick += (s, e) => ViewModel.EditEstimateNote((EstimateNoteEntity)e.Item);
            _estimateNotes.AddButtonText = AppStrings.AddNewEstimateNote;
            _estimateNotes.AddButtonClick += (s, e) => ViewModel.AddNewEstimateNote();
            _estimateNotes.NoItemsHint = AppStrings.NoEstimateNotes;
            tableView.Sections.Add(_estimateNotes);

            // A single button that opens the activity log; OnBind hides the whole section for new
            // estimates.
            _activityLog = new TableViewSection(Context, AppStrings.ActivityLogTitle)
            {
                new ListButton(Context, SystemButtonType.Default, AppStrings.ViewLogMessage, () => ViewModel.ViewActivityLog())
            };
            tableView.Sections.Add(_activityLog);
            
            // Audit rows exist only without RichText, matching the bindings added in OnBind.
            if (!AppSettings.IsFeatureEnabled(Feature.RichText))
            {
                var auditSection = new TableViewSection(Context, AppStrings.AuditInformation);
                tableView.Sections.Add(auditSection);
                _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy);
                _createdBy.IsEnabled = false;
                auditSection.Add(_createdBy);
                _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn);
                _createdOn.IsEnabled = false;
                auditSection.Add(_createdOn);
            }

            // Coach marks are placed again after each layout pass, once controls have real
            // positions.
            tableView.LayoutChange += OnTableViewLayoutSubviews;
        }

        /// <summary>
        /// Rebuilds the sections for grouped estimate lines. Every section from the last build is
        /// removed and pushed onto the stack for its type. Each group with at least one line then
        /// gets a header, a lines section and (for non-null groups) a totals section, and the lot
        /// is inserted at index 3.
        /// </summary>
        void UpdateEstimateLineTableViewSections()
        {
            _estimateLinesNoGroupSection.ItemsSource = ViewModel.Estimate.EstimateLinesWithNoGroup;
            // Change notifications are held back while sections are removed and inserted, and the
            // finally block resumes them even if a step throws.
            TableView.SuspendItemsChanged();
            try
            {
                // The loop runs over a copy because the list itself is changed inside it.
                foreach (var section in _estimateLinesSections.ToList())
                {
                    TableView.Sections.Remove(section);
                    _estimateLinesSections.Remove(section);
                    if (section is EstimateLinesSection)
                    {
                        _cachedEstimateLinesSections.Push((EstimateLinesSection)section);
                    }
                    else if (section is EstimateLinesHeaderSection)
                    {
                        _cachedEstimateLinesHeaderSections.Push((EstimateLinesHeaderSection)section);
                    }
                    else
                    {
                        // Anything that is neither a lines nor a header section is taken to be a
                        // totals section, since those three are the only types this class adds to
                        // the list.
                        _cachedEstimateLinesTotalsSections.Push((EstimateLinesTotalsSection)section);
                    }
                }

                foreach (var estimateLineGroup in ViewModel.Estimate.EstimateLineGroups)
                {
                    var estimateLines = estimateLineGroup.EstimateLines;
                    // Empty groups are skipped entirely, so a group with no lines gets no header,
                    // lines or totals section.
                    if (estimateLines.Count() == 0) { continue; }
                    CreateEstimateLinesSections(estimateLines, estimateLineGroup, _estimateLinesSections);
                }

                // Index 3 is just after the ungrouped lines section. For example, two non-empty
                // groups add six sections at 3 to 8, and the overall totals section moves from 3
                // to 9.
                var estimateLinesSectionPosition = 3;
                foreach (var section in _estimateLinesSections)
                {
                    TableView.Sections.Insert(estimateLinesSectionPosition, section);
                    estimateLinesSectionPosition++;
                }
            }
            finally
            {
                TableView.ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Appends to the given list the sections for one group: a header row, a lines section and,
        /// when the group is not null, a totals section. Each comes from its cache stack when one
        /// is available and is built new otherwise.
        /// </summary>
        void CreateEstimateLinesSections(IEnumerable<EstimateLineEntity> estimateLines, EstimateLineGroupEntity estimateLineGroup, List<TableViewSection> sections)
        {
            EstimateLinesHeaderSection header = null;
            if (_cachedEstimateLinesHeaderSections.Count > 0)
            {
                header = _cachedEstimateLinesHeaderSections.Pop();
            }
            else
            {
                // Handlers and styling are attached only when a header is first built, so a reused
                // header does not gain a second click handler.
                header = new EstimateLinesHeaderSection(Context);
                header.IsHeaderVisible = false;
                var groupRow = new ListTextView(Context);
                groupRow.Gravity = GravityFlags.CenterHorizontal;
                groupRow.BackgroundColor = ColorHelper.Aluminium;
                groupRow.ItemClick += (s, e) =>
                {
                    var item = (ListTextView)s;
                    // The row's Data holds the group, set below on every use, so the click edits
                    // whichever group the header currently shows.
                    ViewModel.EditEstimateLineGroup((EstimateLineGroupEntity)item.Data);
                };
                header.Add(groupRow);
            }

            // Every header holds exactly one row, added when it was built, so Items[0] is that
            // row.
            var groupRowHeader = (ListTextView)header.Items[0];
            // A reused header may still be bound to its previous group; clearing first stops that
            // group's DisplayName changes from updating this header.
            groupRowHeader.Bindings.Clear();

            if (estimateLineGroup != null)
            {
                groupRowHeader.Text = estimateLineGroup.DisplayName;
                groupRowHeader.Data = estimateLineGroup;
                groupRowHeader.IsEnabled = true;
                groupRowHeader.Bindings.Add("Text", estimateLineGroup, "DisplayName");
            }
            else
            {
                groupRowHeader.Text = AppStrings.EstimateLines;
                groupRowHeader.Data = null;
                groupRowHeader.IsEnabled = false;
            }
            sections.Add(header);

            EstimateLinesSection estimateLinesSection = null;
            if (_cachedEstimateLinesSections.Count > 0)
            {
                estimateLinesSection = _cachedEstimateLinesSections.Pop();
            }
            else
            {
                // As with headers, click and item-type handlers are attached only once, at
                // construction.
                estimateLinesSection = new EstimateLinesSection(Context);
                estimateLinesSection.IsHeaderVisible = false;
                estimateLinesSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateLineListItemView);
                estimateLinesSection.ItemClick += (s, e) => ViewModel.EditEstimateLine((EstimateLineEntity)e.Item);
            }
            estimateLinesSection.ItemsSource = estimateLines;
            estimateLinesSection.NoItemsHint = AppStrings.NoEstimateLines;
            // Bindings are cleared before the no-items hint binding is added again, so a reused
            // section never holds two copies of it.
            estimateLinesSection.Bindings.Clear();
            estimateLinesSection.Bindings.Add("IsNoItemsHintVisible", ViewModel, "Estimate.CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());
            sections.Add(estimateLinesSection);

            // Only real groups get their own totals; a null group ends after its lines section.
            if (estimateLineGroup != null)
            {
                EstimateLinesTotalsSection totalsSection = null;
                if (_cachedEstimateLinesTotalsSections.Count > 0)
                {
                    totalsSection = _cachedEstimateLinesTotalsSections.Pop();
                }
                else
                {
                    totalsSection = new EstimateLinesTotalsSection(Context);
                    totalsSection.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
                }
                totalsSection.ItemsSource = estimateLineGroup.TotalItems;
                sections.Add(totalsSection);
            }
        }

        /// <summary>
        /// Rebuilds both toolbar button lists from the view model's current permissions; it runs at
        /// bind time and again after each save. Right-side order is save, approve, accept/decline
        /// or response, revise/accept, options, then preview.
        /// </summary>
        private void UpdateToolBarButtons()
        {

            var leftButtons = new List<ToolBarButton>();
            var rightButtons = new List<ToolBarButton>();

            // In edit mode Save goes on the right and Cancel is added on the left below; otherwise
            // a Back button appears only when the workspace has views to return to.
            if (ViewModel.AllowSave)
            {
                var btn = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.SaveCaption, () => ViewModel.Save());
                rightButtons.Add(btn);
            }
            else if (Workspace.Views.Length > 0)
            {
                leftButtons.Add(new ToolBarButton(Context, SystemButtonType.Back, () =>
                {
                    PopFromWorkspace(true);
                }));
            }

            if (ViewModel.AllowApprove)
            {
                rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.ApproveEstimate, () => ViewModel.Approve()));
            }

            // With estimate reminders available, accepting shows separate Accept and Decline
            // buttons on phones and one response button on other devices. Without reminders,
            // phones can also get Revise, and any device gets a plain Accept.
            if (AppContext.Current.SystemOptions.IsEstimateReminderAvailable())
            {
                if (ViewModel.AllowAccept)
                {
                    if (DeviceType == API.DeviceType.Phone)
                    {
                        rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AcceptEstimate, () => ViewModel.Accept()));
                        rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Danger, AppStrings.DeclineEstimate, () => ViewModel.Decline()));
                    }
                    else
                    {
                        rightButtons.Add(new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.EstimateResponse, () => ViewModel.ShowResponseOptions()));
                    }
                }
            }
            else
            {
                if (DeviceType == API.DeviceType.Phone && ViewModel.AllowRevise)
                {
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Danger, AppStrings.ReviseEstimate, () => ViewModel.Revise()));
                }

                if (ViewModel.AllowAccept)
                {
                    rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AcceptEstimate, () => ViewModel.Accept()));
                }
            }

            // The options button is always added, whatever the estimate's state.
            rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions()));

            // Preview is left out for cancelled or declined estimates and when the named test
            // group check returns true.
            if (!TestifyTestHelper.IsPartOfTestGroup("TES-295") && !ViewModel.EstimateIsCancelledOrDeclined)
            {
                rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.Preview()));
            }

            if (ViewModel.AllowSave)
            {
                leftButtons.Add(new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()));
            }

            // Assigning new lists replaces any buttons from an earlier call instead of adding to
            // them.
            ToolBar.RightViews = rightButtons;
            ToolBar.LeftViews = leftButtons;
        }

        /// <summary>
        /// Sets the toolbar title on phones only: cleared in portrait, bound to number and status
        /// in landscape. OnSizeChanged calls it, so turning the device switches between the two.
        /// </summary>
        private void UpdateToolBarTitle()
        {
            //The perfect place for this would be the Binding Class of Jalnetia.Binding
            //but unfortunately the binding class has no reference to the View.
            if (DeviceType != API.DeviceType.Phone)
            {
                return;
            }

            // Existing title bindings and text are cleared first, so the portrait case leaves no
            // stale title from an earlier landscape binding.
            ToolBar.Bindings.Clear();
            ToolBar.Title = null;
            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
            {
                ToolBar.Bindings.Add("Title", ViewModel, "Estimate.EstimateNumberAndStatusCaption", BindingMode.OneWay);
            }
        }

        void OnTableViewLayoutSubviews(object sender, EventArgs e)
        {
            SetupCoachMarks();
        }

        /// <summary>
        /// Places the three coach marks in turn, each built by the view model and attached to a
        /// control inside the table's frame layout.
        /// </summary>
        private void SetupCoachMarks()
        {
            SetupCustomerCoachMark();
            SetupDescriptionCoachMark();
            SetupAddLineItemCoachMark();
        }

        void SetupCustomerCoachMark()
        {
            var coachMark = ViewModel.CreateHighLightCoachMark();
            coachMark.FieldName = UserCoachMarkNames.EstimateCustomer;
            // Anchored on the customer picker's label view.
            CoachMarkViewManager.SetupCoachMarkForView(coachMark, TableView.FrameLayoutView, _customer.LabelTextView);
        }

        private void SetupDescriptionCoachMark()
        {
            var coachMark = ViewModel.CreateHighLightCoachMark();
            coachMark.FieldName = UserCoachMarkNames.EstimateDescription;
            CoachMarkViewManager.SetupCoachMarkForView(coachMark, TableView.FrameLayoutView, _description.LabelTextView);
        }

        private void SetupAddLineItemCoachMark()
        {
            // This offset is passed along with the add button as the anchor, for the left-arrow
            // mark.
            var offset = new System.Drawing.PointF(85, 11);
            var coachMark = ViewModel.CreateLeftArrowCoachMark();
            coachMark.FieldName = UserCoachMarkNames.EstimateLineAddLineItem;
            CoachMarkViewManager.SetupCoachMarkForView(coachMark, TableView.FrameLayoutView, _estimateLinesNoGroupSection.AddButton, offset);
        }

        /// <summary>
        /// Turns coach mark updates on, places the marks, listens for layout changes, and sends
        /// screen data before the base show runs.
        /// </summary>
        protected override void OnShow()
        {
            CoachMarkViewManager.UpdatesEnabled = true;
            SetupCoachMarks();
            TableView.LayoutChange += OnTableViewLayoutSubviews;
            ViewModel.SendScreenData();
            base.OnShow();
        }

        /// <summary>
        /// Stops listening for layout changes and clears coach marks, so none stay on screen after
        /// the view is hidden.
        /// </summary>
        protected override void OnHide()
        {
            TableView.LayoutChange -= OnTableViewLayoutSubviews;
            CoachMarkViewManager.UpdatesEnabled = true;
            CoachMarkViewManager.CleanCoachMarks();
            base.OnHide();
        }

        /// <summary>
        /// A reloaded estimate may have different groups and lines, so the group sections are
        /// rebuilt.
        /// </summary>
        private void ViewModel_EstimateReLoaded(object sender, EventArgs e)
        {
            UpdateEstimateLineTableViewSections();
        }

        /// <summary>
        /// Closing a line editor may have added, moved or removed lines, so the group sections are
        /// rebuilt.
        /// </summary>
        private void ViewModel_AfterCloseEstimateLineView(object sender, EventArgs e)
        {
            UpdateEstimateLineTableViewSections();            
        }

        /// <summary>
        /// Finds the first list item with errors in section order, clears focus and scrolls
        /// smoothly to it; if no item reports errors, nothing happens.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            var firstItem = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);

            if (firstItem == null)
            {
                return;
            }

            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(firstItem);
        }

        /// <summary>
        /// After a cancel, sections are rebuilt only on non-tablet devices and only when the
        /// estimate is not Unchanged, because an unchanged estimate leaves nothing to refresh.
        /// </summary>
        private void ViewModel_Cancelled(object sender, EventArgs e)
        {
            if (DeviceType == API.DeviceType.Tablet || ViewModel.Estimate.EntityState == EntityState.Unchanged)
            {
                return;
            }

            UpdateEstimateLineTableViewSections();
        }

        /// <summary>
        /// Saving can change what the view model allows, so buttons and coach marks are recomputed.
        /// </summary>
        private void OnEstimateSaved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
            SetupCoachMarks();
        }

        /// <summary>
        /// The base handles the resize first, and then the title is refreshed for the new
        /// orientation.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Inner Types

        /// <summary>
        /// Separate subclasses let the rebuild tell each pooled section apart by type and return it
        /// to the right stack.
        /// </summary>
        private class EstimateLinesSection : TableViewListSection
        {
            public EstimateLinesSection(Context context) : base(context, true)
            {
            }
        }

        private class EstimateLinesHeaderSection : TableViewSection
        {
            public EstimateLinesHeaderSection(Context context) : base(context)
            {
                // Gives group headers the same background colour as the group row added inside
                // them.
                BackgroundColor = ColorHelper.Aluminium;
            }
        }

        private class EstimateLinesTotalsSection : TableViewListSection
        {
            public EstimateLinesTotalsSection(Context context) : base(context, true)
            {
            }
        }

        #endregion
    }
}
