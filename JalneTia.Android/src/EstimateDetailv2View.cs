/*
 * Builds the estimate detail screen as a table of sections and keeps it in step with the view
 * model. InitializeTableView creates every control and section once. OnBind wires those controls
 * to the view model, subscribes to its events and builds the toolbar. OnUnbind removes the same
 * event handlers. The sections for grouped estimate lines are rebuilt whenever the lines may have
 * changed, reusing removed sections from three per-type stacks. Toolbar buttons, the tablet title
 * and the coach marks are rebuilt from current view-model state on bind, save, size change, show
 * and layout change.
 */
using Android.Content;
using Android.Widget;
using EasyCoachMark;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace JalneTia
{
    public class EstimateDetailv2View : ToolBarTableView<EstimateDetailv2ViewModel>
    {
        /// <summary>
        /// Distance in dips, converted to pixels and added to the scroll target in
        /// ViewModel_AfterCloseEstimateLineView.
        /// </summary>
        private const int NavAdjustment = 110;
        /// <summary>
        /// Sections for grouped estimate lines currently in the table, in the order they were
        /// inserted; UpdateEstimateLineTableViewSections empties and refills it on every rebuild.
        /// </summary>
        List<TableViewSection> _estimateLinesSections = new List<TableViewSection>();
        /// <summary>
        /// Removed line sections wait here for reuse; CreateEstimateLinesSections pops one before
        /// constructing a new section, so item-view and click handlers are attached only once per
        /// instance.
        /// </summary>
        Stack<EstimateLinesSection> _cachedEstimateLinesSections = new Stack<EstimateLinesSection>();
        /// <summary>
        /// Removed group header sections wait here for reuse; a recycled header keeps its click
        /// handler and gets its text, data and bindings reset.
        /// </summary>
        Stack<EstimateLinesHeaderSection> _cachedEstimateLinesHeaderSections = new Stack<EstimateLinesHeaderSection>();
        /// <summary>
        /// Removed group totals sections wait here for reuse; only groups that are not null take
        /// one.
        /// </summary>
        Stack<EstimateLinesTotalsSection> _cachedEstimateLinesTotalsSections = new Stack<EstimateLinesTotalsSection>();

        ListSearchablePickListV2 _customer;
        ListPickList _customerLocation;
        ListPickList _priceGroup;
        ListDatePicker _date;
        ListDatePicker _expiryDate;
        ListLabelledEditText _customerRef;
        ListPickList _documentFormat;
        IMultilineTextEditor _description;
        ListPickList _taxCalculationMethod;
        TableViewListSection _estimateLinesNoGroupSection;
        TableViewListSection _totalsSection;
        TableViewSection _moreOptionsSection;
        ListLabelledCheckBox _estimateReminderToggle;
        TableViewListSection _estimateNotes;
        TableViewSection _activityLog;
        ListLabelledTextView _toBeInvoiced;
        ListLabelledTextView _invoices;
        TableViewSection _invoiceSection;
        TableViewSection _addLineItemSection;
        DetailOverviewControl _overviewControl;

        public bool IsCacheable => true;

        /// <summary>
        /// OnBind runs as soon as the base constructor returns, so the controls it binds must
        /// already exist from InitializeTableView.
        /// </summary>
        public EstimateDetailv2View(MainActivity mainActivity, EstimateDetailv2ViewModel viewModel) : base(mainActivity, viewModel)
        {
            OnBind();
        }

        /// <summary>
        /// Subscribes to view-model events, builds the toolbar and overview card, and binds each
        /// control to a property path. Most paths are rooted at ViewModel, so they follow Estimate
        /// if it changes. A few are rooted at ViewModel.Estimate and stay on the estimate object
        /// present at bind time. Grouped line sections are built here too, and the table is then
        /// refreshed and scrolled to the top.
        /// </summary>
        protected override void OnBind()
        {
            base.ViewModel.ShouldShowBanner = true;
            // Each subscription here has a matching removal in OnUnbind; a new event needs both so
            // that repeated bind/unbind cycles don't stack handlers.
            base.ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            base.ViewModel.Saved += OnEstimateSaved;
            base.ViewModel.Cancelled += ViewModel_Cancelled;
            base.ViewModel.AfterCloseEstimateLineView += ViewModel_AfterCloseEstimateLineView;
            base.ViewModel.EstimateReLoaded += ViewModel_EstimateReLoaded;

            UpdateToolBarButtons();
            UpdateToolBarTitle();
            BindOverviewCard();

            // Every editable field also binds IsEnabled to Estimate.CanUpdate, which makes the
            // form read-only whenever the estimate can't be updated.
            _customer.Bindings.Add("IsAddButtonVisible", ViewModel, "Estimate.CanUpdate");
            _customer.Bindings.Add("SelectedItem", ViewModel, "Estimate.Customer");
            _customer.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");

            // The location list follows the selected customer's CustomerLocations, so picking
            // another customer changes the choices.
            _customerLocation.Bindings.Add("ItemsSource", ViewModel, $"Estimate.Customer.CustomerLocations");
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

            // Set once from the staff member's role rather than bound, so a role change is not
            // reflected until the view binds again.
            _documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
            _documentFormat.Bindings.Add("SelectedItem", ViewModel, "Estimate.DocumentFormat");
            _documentFormat.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");

            // Binds against ViewModel.Estimate with a path chosen by a feature toggle.
            // SetupCoachMarks runs on each update, so the description coach mark follows the
            // editor as its content changes.
            _description.Bindings.AddWithUpdateCallback(Entry.TextProperty.PropertyName, ViewModel.Estimate, GetEstimateDescriptionBinding(), SetupCoachMarks);
            _description.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");
            // The editor's size is driven one-way from the plain Description, even when the text
            // itself is bound to FormattedDescription.
            _description.Bindings.Add("EntrySize", ViewModel, "Estimate.Description", BindingMode.OneWay, new StringHasContentToMultilineEntrySizeTypeConverter());

            // Assigned once, not bound; a later change to the view model's TaxCalculationMethods
            // reference is not picked up.
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel, "Estimate.TaxCalculationMethod");
            _taxCalculationMethod.Bindings.Add("IsEnabled", ViewModel, "Estimate.CanUpdate");

            // The inverted converter shows the "no items" hint only when CanUpdate is false.
            _estimateLinesNoGroupSection.Bindings.Add("IsNoItemsHintVisible", ViewModel.Estimate, "CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());

            _totalsSection.Bindings.Add("ItemsSource", ViewModel, "Estimate.TotalItems", BindingMode.OneWay);
            
            _estimateReminderToggle.Bindings.Add("IsVisible", ViewModel, "ShowEstimateReminders", BindingMode.OneWay);
            // These two bindings are rooted at the estimate instance, unlike the ViewModel-rooted
            // ones above.
            _estimateReminderToggle.Bindings.Add("IsChecked", ViewModel.Estimate, "AutomaticReminderEnabled");
            _estimateReminderToggle.Bindings.Add("IsEnabled", ViewModel.Estimate, "CanUpdateReminder");

            // Inserts the grouped line sections before the table is notified below, so the first
            // refresh already includes them.
            UpdateEstimateLineTableViewSections();

            _invoiceSection.Bindings.Add("IsVisible", ViewModel, "ShouldShowInvoiceSection", BindingMode.OneWay);

            _toBeInvoiced.Bindings.Add("Text", ViewModel, "Estimate.ToBeInvoiced", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            _invoices.Bindings.Add("Text", ViewModel, "Estimate.InvoicesCount");

            _estimateNotes.Bindings.Add("ItemsSource", ViewModel, "Estimate.EstimateNotes", BindingMode.OneWay);
            _estimateNotes.Bindings.Add("IsAddButtonVisible", ViewModel, "Estimate.CanUpdateNotes", BindingMode.OneWay);
            // The notes hint appears only when notes can't be updated; when they can, the add
            // button shows instead.
            _estimateNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel, "Estimate.CanUpdateNotes", BindingMode.OneWay, new InvertedBooleanConverter());

            // Evaluated once at bind time: a newly added estimate hides the activity log until the
            // view binds again.
            _activityLog.IsVisible = ViewModel.Estimate.EntityState != EntityState.Added;

            // Notifies the table once after all bindings and sections are in place, then resets
            // the scroll position for the estimate being shown.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Fills the overview card from estimate properties and connects its three contact buttons
        /// to email, call and message actions on the view model. Each button's disabled state is
        /// bound through InvertedStringHasContentToBooleanTypeConverter to the matching customer
        /// contact field.
        /// </summary>
        private void BindOverviewCard()
        {            
            // Only the left badge style is fixed here; its text comes from the EstimateNumber
            // binding below.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.Bindings.Add("MainTitle", ViewModel.Estimate, "CustomerContact");
            _overviewControl.Bindings.Add("RightBadgeProperties", ViewModel.Estimate, "Status", BindingMode.OneWay, new EstimateStatusToBadgePropertiesConverter());
            _overviewControl.Bindings.Add("LeftBadgeText", ViewModel.Estimate, "EstimateNumber");
            _overviewControl.Bindings.Add("FirstRowOfDetails", ViewModel.Estimate, "CustomerSiteAddress");
            _overviewControl.Bindings.Add("SecondRowOfDetails", ViewModel.Estimate, "EstimateDate", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.MediumMellatraDateTime));

            _overviewControl.Bindings.Add("FirstButtonDisabled", ViewModel.Estimate, "CustomerEmail", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () => ViewModel.Email();

            _overviewControl.Bindings.Add("SecondButtonDisabled", ViewModel.Estimate, "CustomerCallingPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => ViewModel.ShowCallingOptions();

            _overviewControl.Bindings.Add("ThirdButtonDisabled", ViewModel.Estimate, "CustomerMobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => ViewModel.ShowMessagingOptions();

            // The converter is given Gone and Visible, so the card's visibility follows
            // IsNewEstimate.
            _overviewControl.Bindings.Add("Visibility", ViewModel.Estimate, "IsNewEstimate", BindingMode.OneWay, new ViewStatesFromBooleanConverter(Android.Views.ViewStates.Gone, Android.Views.ViewStates.Visible));

        }

        /// <summary>
        /// Returns the Estimate property path the description editor binds to:
        /// "FormattedDescription" when the EstimateFormattedDescription feature is enabled,
        /// otherwise "Description".
        /// </summary>
        string GetEstimateDescriptionBinding()
        {
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.EstimateFormattedDescription))
            {
                return "Description";
            }
            else
            {
               return "FormattedDescription";
            }
        }

        /// <summary>
        /// Removes exactly the handlers OnBind added before letting the base class unbind.
        /// </summary>
        protected override void OnUnbind()
        {
            base.ViewModel.ShouldShowBanner = true;
            base.ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            base.ViewModel.Saved -= OnEstimateSaved;
            base.ViewModel.Cancelled -= ViewModel_Cancelled;
            base.ViewModel.AfterCloseEstimateLineView -= ViewModel_AfterCloseEstimateLineView;
            base.ViewModel.EstimateReLoaded -= ViewModel_EstimateReLoaded;
            base.OnUnbind();
        }


        protected override void InitializeToolBar(ToolBar toolBar)
        {
        }

        /// <summary>
        /// Creates every section in a fixed order: overview (0), info (1), ungrouped lines (2),
        /// add-line button (3), totals, invoices, more options, notes, activity log.
        /// UpdateEstimateLineTableViewSections inserts group sections starting at index 3, so
        /// changing this order moves where groups appear.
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

            var infoSection = new TableViewSection(Context);
            tableView.Sections.Add(infoSection);
            // Customer picker with search. The three add paths below each remove the picker from
            // the workspace before asking the view model to add a customer.
            _customer = new ListSearchablePickListV2(Context, AppStrings.Customer)
            {
                DisplayPath = "CustomerName",
                Hint = AppStrings.Required,
                SearchHint = AppStrings.SearchForCustomer,
                NoItemsHint = AppStrings.CustomerNotFound,
                IsNoItemsHintVisible = true,
                IsMultiline = true
            };
            
            // The async handler awaits the view model's search and hands the result to the picker
            // through e.Callback.
            _customer.Search += async (s, e) => e.Callback(await ViewModel.SearchForCustomer(e.SearchText));
            _customer.AddButtonClick += (s, e) =>
            {
                _customer.PopFromWorkspace();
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
                _customer.PopFromWorkspace();
                ViewModel.AddNewCustomer();
            };
            _customer.ButtonWithSearchTextCaption = AppStrings.CustomerSearchAddButtonWithText;
            _customer.ButtonWithSearchTextClick += (s, e) =>
            {
                _customer.PopFromWorkspace();
                // This path passes the event args through to AddNewCustomer, unlike the two add
                // handlers above.
                ViewModel.AddNewCustomer(e);
            };

            infoSection.Add(_customer);

            _customerLocation = new ListPickList(Context, AppStrings.CustomerLocation){ DisplayPath = "LocationName", IsMultiline = true, AllowUnselect = true};

            _customerLocation.AddButtonClick += (s, e) => 
            {
                _customerLocation.PopFromWorkspace(false);
                ViewModel.AddNewCustomerLocation();
            };
            infoSection.Add(_customerLocation);

            _date = new ListDatePicker(Context, AppStrings.EstimateDate) { Hint = AppStrings.Required };
            infoSection.Add(_date);
            _expiryDate = new ListDatePicker(Context, AppStrings.ExpiryDate) { Hint = AppStrings.Required };
            infoSection.Add(_expiryDate);

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference);            
            _customerRef.Orientation = Orientation.Vertical;
            infoSection.Add(_customerRef);

            _description = new ListLabelledRichTextCompactEditor(Context, AppStrings.Description, AppStrings.Optional) { IsMultiline = true, EntrySize = MultilineEntrySize.Large };
            _description.Orientation = Orientation.Vertical;
            infoSection.Add(_description.GetView());

            // Shows lines that belong to no group. Its add button is hidden, and adding goes
            // through the separate ListButton section below.
            _estimateLinesNoGroupSection = new TableViewListSection(Context, AppStrings.EstimateLines, true) { IsAddButtonVisible = false };
            _estimateLinesNoGroupSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateLineListItemView);
            _estimateLinesNoGroupSection.ItemClick += (s, e) => ViewModel.EditEstimateLine((EstimateLineEntity)e.Item);
            tableView.Sections.Add(_estimateLinesNoGroupSection);

            _addLineItemSection = new TableViewSection(Context);
            tableView.Sections.Add(_addLineItemSection);
            
            var addLineButton = new ListButton(Context, SystemButtonType.AddItem, AppStrings.AddNewEstimateLine, () => ViewModel.AddNewEstimateLine());
            // The add-line section is visible only while the estimate can be updated; the binding
            // is rooted at the estimate instance present now.
            _addLineItemSection.Bindings.Add("IsVisible", ViewModel.Estimate, "CanUpdate");
            _addLineItemSection.Add(addLineButton);

            _totalsSection = new TableViewListSection(Context, AppStrings.EstimateTotals, true);
            _totalsSection.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
            tableView.Sections.Add(_totalsSection);

            _invoiceSection = new TableViewSection(Context, AppStrings.Invoices);
            tableView.Sections.Add(_invoiceSection);

            _toBeInvoiced = new ListLabelledTextView(Context, AppStrings.ToBeInvoiced);
            _toBeInvoiced.IsEnabled = false;
            _invoiceSection.Add(_toBeInvoiced);

            // Tapping the invoices row opens invoice selection through the view model; the "to be
            // invoiced" row above is display only.
            _invoices = new ListLabelledTextView(Context, AppStrings.Invoices) { RightItemAccessoryType = ListItemAccessoryType.Arrow };
            _invoices.Enabled = true;

            _invoices.ItemClick += (sender, e) =>
            {
                ViewModel.SelectInvoices();
            };
            _invoiceSection.Add(_invoices);

            _moreOptionsSection = new TableViewSection(Context, AppStrings.MoreOptions);

            _documentFormat = new ListPickList(Context, AppStrings.DocumentFormat);
            // Uses a function, not a fixed list, so the active document formats are read from the
            // domain context when the list asks for them.
            _documentFormat.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats;            
            _documentFormat.DisplayPath = "Description";            
            // Refresh is called only when the view model reports that a format was added.
            _documentFormat.AddButtonClick = async (sender, args) =>
            {
                if (await ViewModel.AddNewDocumentFormat())
                {
                    _documentFormat.Refresh();
                }
            };
            _moreOptionsSection.Add(_documentFormat);

            _priceGroup = new ListPickList(Context, AppStrings.PriceGroup);
            // Unlike document formats, the price group list is assigned once when the view is
            // created.
            _priceGroup.ItemsSource = MellatraDomainContext.Default.ActivePriceGroups;
            _priceGroup.DisplayPath = "Description";
            _moreOptionsSection.Add(_priceGroup);

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId) { DisplayPath = "Description" };
            _moreOptionsSection.Add(_taxCalculationMethod);

            _estimateReminderToggle = new ListLabelledCheckBox( Context, AppStrings.EstimateReminderToggleText);
            _moreOptionsSection.Add(_estimateReminderToggle);
            
            tableView.Sections.Add(_moreOptionsSection);

            _estimateNotes = new TableViewListSection(Context, AppStrings.EstimateNotes, false);
            _estimateNotes.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateNoteListItemView);
            _estimateNotes.ItemClick += (s, e) => ViewModel.EditEstimateNote((EstimateNoteEntity)e.Item);
            _estimateNotes.AddButtonText = AppStrings.AddNewEstimateNote;
            _estimateNotes.AddButtonClick += (s, e) => ViewModel.AddNewEstimateNote();
            _estimateNotes.NoItemsHint = AppStrings.NoEstimateNotes;
            tableView.Sections.Add(_estimateNotes);

            // The activity log section holds a single button that opens the log through the view
            // model.
            _activityLog = new TableViewSection(Context, AppStrings.ActivityLogTitle) { new ListButton(Context,SystemButtonType.Default, AppStrings.ViewLogMessage, () => ViewModel.ViewActivityLog()) };
            tableView.Sections.Add(_activityLog);

            tableView.LayoutChange += OnTableViewLayoutSubviews;
        }



        /// <summary>
        /// Rebuilds the grouped estimate line sections. It detaches every group section from the
        /// table and sorts each onto the stack for its type. It then builds new sections for each
        /// group that has at least one line, popping cached sections first, and inserts them from
        /// index 3. For example, two non-empty groups and one empty group give six sections at
        /// indices 3–8, and the add-line button section moves to index 9.
        /// </summary>
        private void UpdateEstimateLineTableViewSections()
        {
            // Ungrouped lines live in their own fixed section, so only their items source is
            // replaced.
            _estimateLinesNoGroupSection.ItemsSource = ViewModel.Estimate.EstimateLinesWithNoGroup;

            // Item-change notifications are held while sections are removed and inserted; the
            // finally block resumes them even if a step throws.
            TableView.SuspendItemsChanged();
            try
            {
                // Iterates over a copy because the loop removes from _estimateLinesSections, and
                // changing a List while enumerating it throws.
                foreach (var oldEstimateLinesSection in _estimateLinesSections.ToList())
                {
                    TableView.Sections.Remove(oldEstimateLinesSection);
                    _estimateLinesSections.Remove(oldEstimateLinesSection);

                    if (oldEstimateLinesSection is EstimateLinesSection lineSection)
                    {
                        _cachedEstimateLinesSections.Push(lineSection);
                        continue;
                    }
                    if (oldEstimateLinesSection is EstimateLinesHeaderSection headerSection)
                    {
                        _cachedEstimateLinesHeaderSections.Push(headerSection);
                        continue;
                    }

                    // Any section that is neither a lines nor a header section is cast as a totals
                    // section, since those are the only three types this method inserts.
                    _cachedEstimateLinesTotalsSections.Push((EstimateLinesTotalsSection)oldEstimateLinesSection);
                }

                // Groups with no lines get no sections at all, not even a header.
                foreach (var elg in ViewModel.Estimate.EstimateLineGroups.Where(elg => elg.EstimateLines.Any()))
                {
                    CreateEstimateLinesSections(elg.EstimateLines, elg, _estimateLinesSections);
                }

                // Index 3 sits just after the ungrouped lines section and before the add-line
                // section, given the order in InitializeTableView.
                var index = 3;
                foreach (var estimateLinesSection in _estimateLinesSections)
                {
                    TableView.Sections.Insert(index, estimateLinesSection);
                    index++;
                }
            }
            finally
            {
                TableView.ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Appends a header section, a lines section and, for a group that is not null, a totals
        /// section to sections. Each comes from the matching cache stack when one is available,
        /// otherwise it is newly created. Recycled or new, each is reset for the given group. With
        /// a null group, the header reads AppStrings.EstimateLines, is disabled, and no totals
        /// section is added.
        /// </summary>
        private void CreateEstimateLinesSections(IEnumerable<EstimateLineEntity> estimateLines, EstimateLineGroupEntity estimateLineGroup, List<TableViewSection> sections)
        {
            EstimateLinesHeaderSection headerSection = null;
            if (_cachedEstimateLinesHeaderSections.Count != 0)
            {
                headerSection = _cachedEstimateLinesHeaderSections.Pop();
            }
            else
            {
                headerSection = new EstimateLinesHeaderSection(Context) { IsHeaderVisible = false };
                var headerTextView = new ListTextView(Context){ Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.CenterHorizontal, TextSize = Resources.GetDimension(Resource.Dimension.header_large_font_size) };
                // The click handler reads the group from the view's Data at click time, so a
                // recycled header opens whatever group it was last given.
                headerTextView.ItemClick += (s, e) =>
                {
                    var tv = (ListTextView)s;
                    ViewModel.EditEstimateLineGroup((EstimateLineGroupEntity)tv.Data);
                };
                headerSection.Add(headerTextView);
            }
            // Header sections hold a single ListTextView at position 0, both when created above
            // and when recycled.
            var headerTextView2 = (ListTextView)headerSection.Items[0];
            // Clears bindings left from the group this header showed before, then binds
            // DisplayName of the new group so renames update the header.
            headerTextView2.Bindings.Clear();
            if (estimateLineGroup != null)
            {
                headerTextView2.Text = estimateLineGroup.DisplayName;
                headerTextView2.Data = estimateLineGroup;
                headerTextView2.IsEnabled = true;
                headerTextView2.Bindings.Add("Text", estimateLineGroup, "DisplayName");
            }
            else
            {
                headerTextView2.Text = AppStrings.EstimateLines;
                headerTextView2.Data = null;
                headerTextView2.IsEnabled = false;
            }
            sections.Add(headerSection);

            EstimateLinesSection linesSection = null;
            if (_cachedEstimateLinesSections.Count != 0)
            {
                linesSection = _cachedEstimateLinesSections.Pop();
            }
            else
            {
                linesSection = new EstimateLinesSection(Context);
                linesSection.IsHeaderVisible = false;
                linesSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateLineListItemView);
                linesSection.ItemClick += (s, e) => ViewModel.EditEstimateLine((EstimateLineEntity)e.Item);
            }
            // The items source, hint and binding are reset every time, because a popped section
            // still holds the previous group's lines.
            linesSection.ItemsSource = estimateLines;
            linesSection.NoItemsHint = AppStrings.NoEstimateLines;
            linesSection.Bindings.Clear();
            // As with the ungrouped section, the "no lines" hint shows only when the estimate
            // can't be updated.
            linesSection.Bindings.Add("IsNoItemsHintVisible", ViewModel, "Estimate.CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());
            sections.Add(linesSection);

            if (estimateLineGroup != null)
            {
                EstimateLinesTotalsSection totalsSection = null;
                if (_cachedEstimateLinesTotalsSections.Count != 0)
                {
                    totalsSection = _cachedEstimateLinesTotalsSections.Pop();
                }
                else
                {
                    totalsSection = new EstimateLinesTotalsSection(Context);

                    totalsSection.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
                }
                // Totals come from the group's own TotalItems, separate from the estimate-wide
                // _totalsSection.
                totalsSection.ItemsSource = estimateLineGroup.TotalItems;
                sections.Add(totalsSection);
            }
        }

        /// <summary>
        /// Rebuilds both toolbar sides from the view model's current flags. Right side, in order:
        /// Save, Approve, then response buttons, then Action, then Preview unless the estimate is
        /// cancelled or declined. Left side: Back when saving isn't allowed and the workspace holds
        /// views, or Cancel when it is. Example: a tablet with reminders available, AllowAccept
        /// true and AllowSave false gets right = [Approve if allowed, Accept, Decline, Action,
        /// Preview].
        /// </summary>
        private void UpdateToolBarButtons()
        {
            var rightViews = new List<ToolBarButton>();
            var leftViews = new List<ToolBarButton>();
            if (ViewModel.AllowSave)
            {
                var save = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.SaveCaption, () => ViewModel.Save());
                rightViews.Add(save);
            }
            else if (Workspace.Views.Length > 0)
            {
                leftViews.Add(new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true)));
            }
            if (ViewModel.AllowApprove)
            {
                var approveButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.ApproveEstimate, () => ViewModel.Approve());
                rightViews.Add(approveButton);
            }
            // With estimate reminders available, accepting is split into Accept and Decline on
            // tablets and one response-options button on phones. Without reminders, tablets may
            // get Revise, and Accept appears on any device.
            if (AppContext.Current.SystemOptions.IsEstimateReminderAvailable())
            {
                if (ViewModel.AllowAccept)
                {
                    if (DeviceType == DeviceType.Tablet)
                    {
                        var acceptButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AcceptEstimate, () => ViewModel.Accept());
                        rightViews.Add(acceptButton);

                        var declineButton = new ToolBarButton(Context, SystemButtonType.Danger, AppStrings.DeclineEstimate, () => ViewModel.Decline());
                        rightViews.Add(declineButton);
                    }
                    else
                    {
                        var responseButton = new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.EstimateResponse, () => ViewModel.ShowResponseOptions());
                        rightViews.Add(responseButton);
                    }
                }
            }
            else
            {
                if (DeviceType == DeviceType.Tablet && ViewModel.AllowRevise)
                {
                    var reviseButton = new ToolBarButton(Context, SystemButtonType.Danger, AppStrings.ReviseEstimate, () => ViewModel.Revise());
                    rightViews.Add(reviseButton);
                }

                if (ViewModel.AllowAccept)
                {
                    var acceptButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AcceptEstimate, () => ViewModel.Accept());
                    rightViews.Add(acceptButton);
                }
            }
            // The Action button is always added, whatever the flags.
            var actionButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions());
            rightViews.Add(actionButton);

            if (!ViewModel.EstimateIsCancelledOrDeclined)
            {
                var previewButton = new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.Preview());
                rightViews.Add(previewButton);
            }

            if (ViewModel.AllowSave)
            {
                var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
                leftViews.Add(cancelButton);
            }

            ToolBar.RightViews = rightViews;
            ToolBar.LeftViews = leftViews;
        }

        /// <summary>
        /// Only tablets show a title. On each call the old binding and title are cleared, and the
        /// estimate number and status caption are bound only in landscape, so a tablet in portrait
        /// has no title.
        /// </summary>
        private void UpdateToolBarTitle()
        {
            if (DeviceType != DeviceType.Tablet)
            {
                return;
            }

            ToolBar.Bindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
            {
                ToolBar.Bindings.Add("Title", ViewModel, "Estimate.EstimateNumberAndStatusCaption", BindingMode.OneWay);
            }
        }

        /// <summary>
        /// Handler for table layout changes; it reapplies all three coach marks, whose target views
        /// may have moved.
        /// </summary>
        void OnTableViewLayoutSubviews(object sender, EventArgs e)
        {
            SetupCoachMarks();
        }

        void SetupCoachMarks()
        {
            SetupCustomerCoachMark();
            SetupDescriptionCoachMark();
            SetupAddLineItemCoachMark();
        }

        void SetupCustomerCoachMark()
        { 
            // Each coach mark gets a new model from the view model; FieldName tells them apart
            // when CoachMarkViewManager places them inside the table's frame layout.
            var coachMarkModel = ViewModel.CreateHighLightCoachMark();
            coachMarkModel.FieldName = UserCoachMarkNames.QuoteCustomer;            
            CoachMarkViewManager.SetupCoachMarkForView(coachMarkModel, TableView.FrameLayoutView, _customer.LabelTextView);
        }

        void SetupDescriptionCoachMark()
        { 
            var coachMarkModel = ViewModel.CreateHighLightCoachMark();
            coachMarkModel.FieldName = UserCoachMarkNames.QuoteDescription;            
            CoachMarkViewManager.SetupCoachMarkForView(coachMarkModel, TableView.FrameLayoutView, _description.LabelTextView);
        }

        void SetupAddLineItemCoachMark()
        {
            // Fixed offset passed to the coach mark manager for the text of the add-line coach
            // mark.
            var coachMarkTextOffset = new System.Drawing.PointF(85, 11);
            var coachMarkModel = ViewModel.CreateLeftArrowCoachMark();
            coachMarkModel.FieldName = UserCoachMarkNames.QuoteAddLineItem;            
            // Anchored to the ungrouped lines section's add button, which is hidden; the visible
            // add-line control is the separate ListButton.
            CoachMarkViewManager.SetupCoachMarkForView(coachMarkModel, TableView.FrameLayoutView, _estimateLinesNoGroupSection.AddButton, coachMarkTextOffset);
        }

        /// <summary>
        /// Enables coach mark updates, places the coach marks at once, then keeps them placed on
        /// each layout change. Screen data is sent to the view model before the base class shows
        /// the view.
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
        /// Stops following layout changes and clears the coach marks before the base class hides
        /// the view.
        /// </summary>
        protected override void OnHide()
        {
            TableView.LayoutChange -= OnTableViewLayoutSubviews;
            CoachMarkViewManager.UpdatesEnabled = true;
            CoachMarkViewManager.CleanCoachMarks();
            base.OnHide();
        }
        /// <summary>
        /// A reloaded estimate may have different groups and lines, so the grouped sections are
        /// rebuilt.
        /// </summary>
        void ViewModel_EstimateReLoaded(object sender, EventArgs e)
        {
            UpdateEstimateLineTableViewSections();
        }
        /// <summary>
        /// Rebuilds the grouped sections after a line editor closes. When the event carries true,
        /// it scrolls after a 100 ms delay on the main looper. Scroll target = totals header Y −
        /// screen height in pixels + NavAdjustment in pixels. Example: with the header at 2400, a
        /// 1920-pixel screen and 275 pixels from the conversion, the target is 2400 − 1920 + 275 =
        /// 755.
        /// </summary>
        void ViewModel_AfterCloseEstimateLineView(object sender, EventArgs e)
        {
            UpdateEstimateLineTableViewSections();

            if ((e as EventArgs<bool>)?.Item == true)
            {
                new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
                    TableView.SmoothScrollTo(0, (int)_totalsSection.HeaderView.GetY() - Resources.DisplayMetrics.HeightPixels + NavAdjustment.ConvertDipsToPixel()),
                    100);
            }
        }

        /// <summary>
        /// Finds the first ListItemView with errors across all sections in table order and scrolls
        /// it into view after clearing focus. If no item reports errors, nothing happens.
        /// </summary>
        void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            var itemView = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);
            if (itemView == null)
            {
                return;
            }
            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(itemView);
        }

        void ViewModel_Cancelled(object sender, EventArgs e)
        {
            // Nothing is rebuilt on phones or when the estimate has no pending changes; otherwise
            // the grouped sections are rebuilt to drop unsaved line changes.
            if (DeviceType == DeviceType.Phone || ViewModel.Estimate.EntityState == EntityState.Unchanged)
            {
                return;
            }

            UpdateEstimateLineTableViewSections();
        }

        /// <summary>
        /// Saving can change the view model's flags, so the toolbar is rebuilt from them and coach
        /// marks are placed again.
        /// </summary>
        void OnEstimateSaved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
            SetupCoachMarks();
        }

        /// <summary>
        /// A size change can come from rotation, which decides whether a tablet shows the title.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        /// <summary>
        /// Separate nested types let UpdateEstimateLineTableViewSections tell a removed section's
        /// role by its type and return it to the right cache stack.
        /// </summary>
        class EstimateLinesSection : TableViewListSection
        {
            public EstimateLinesSection(Context context) : base(context, true)
            {
            }
        }

        /// <summary>
        /// Header sections are drawn on a white background.
        /// </summary>
        class EstimateLinesHeaderSection : TableViewSection
        {
            public EstimateLinesHeaderSection(Context context) : base(context)
            {
                this.BackgroundColor = ColorHelper.White;
            }
        }

        class EstimateLinesTotalsSection : TableViewListSection
        {
            public EstimateLinesTotalsSection(Context context) : base(context, true)
            {
            }
        }
    }
}
