/*
 * Builds and binds the job detail screen as a list of sections: an overview header with four
 * action buttons, timer controls, status, customer, job and task details, contacts, custom fields,
 * staff and audit rows. The constructor creates every cell through the Create*Section methods, and
 * each method keeps its cells in fields. Bind later wires those fields to a JobDetailViewModel and
 * its Job through the Bindings collections. Most cell handlers call back into the view model when
 * they fire, so they need Bind to have run. The timer buttons are not bound; they are redrawn from
 * the view model's flags by UpdateTimerButton on Bind and after each Saved event. OnUnbind removes
 * the Saved handler.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using JalneTia;
using JalneTia.Framework.Controls;

namespace JalneTia
{
    /// <summary>
    /// Table view for one job; call Bind with a JobDetailViewModel after construction, and the base
    /// unbind path detaches the save listener again.
    /// </summary>
    public class JobDetailTableView : TableView, IBind
    {
        /// <summary>
        /// Null until Bind; the click, search and add handlers set up in the Create*Section methods
        /// read this field only when they fire, so they rely on Bind having assigned it.
        /// </summary>
        private JobDetailViewModel _viewModel;

        // TIMER

        private ListButton _timerStartStopButton;
        /// <summary>
        /// The timer buttons get no bindings; UpdateTimerButton sets their text, style and
        /// visibility each time it runs.
        /// </summary>
        private ListButton _timerPauseResumeButton;

        // STATUS

        private ListPickList _jobStatus;

        // CUSTOMER INFORMATION

        private ListPickList _customerLocation;
        /// <summary>
        /// The customer picker itself is the public Customer property, because its concrete type is
        /// chosen by a feature check.
        /// </summary>
        private ListLabelledEditText _customerRef;

        // JOB INFORMATION

        private ListLabelledTextView _jobNumber;
        /// <summary>
        /// Its label comes from the system options at construction time, not from a fixed string.
        /// </summary>
        private ListPickList _jobType;
        private ListPickList _jobType2;
        /// <summary>
        /// Created as an AddressSearchablePickList so it can search for addresses asynchronously.
        /// </summary>
        private ListSearchablePickList _siteAddress;

        // TASKS

        private TableViewListSection _tasksSection;
        /// <summary>
        /// Holds only the copy-from-estimate button and no header; Bind decides if the button is
        /// shown.
        /// </summary>
        private TableViewSection _copyTasksFromEstimateSection;
        private ListButton _copyTasksFromEstimateButton;

        // CONTACT INFORMATION

        private ListLabelledEditText _contactPerson;
        /// <summary>
        /// The phone fields get their template options delegate in Bind, because that delegate
        /// calls the view model.
        /// </summary>
        private ListPhoneNumberEditText _phoneNumber;
        private ListPhoneNumberEditText _mobileNumber;
        private ListLabelledEditText _occupantName;
        private ListPhoneNumberEditText _occupantPhoneNumber;
        private ListPhoneNumberEditText _occupantMobileNumber;

        // CUSTOM INFORMATION

        private ListLabelledEditText _custom1;
        /// <summary>
        /// All four custom fields take their labels from the system options when the view is built.
        /// </summary>
        private ListLabelledEditText _custom2;
        private ListLabelledEditText _custom3;
        private ListLabelledEditText _custom4;

        // STAFF

        private readonly TableViewSection _staffSection;
        /// <summary>
        /// Bound only by BindStaff, which Bind skips when the staff section is hidden.
        /// </summary>
        private ListTextView _staff;

        // AUDIT

        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;
        /// <summary>
        /// Created and placed in the job information section, even though it is declared here.
        /// </summary>
        private ListPickList _pricingLevel;

        /// <summary>
        /// Header cell; its title, badges, detail row and button states all come from bindings to
        /// the Job object.
        /// </summary>
        private DetailOverviewControl _overviewControl;

        /// <summary>
        /// Assigned in CreateCustomerInfoSection to either a plain searchable pick list or a
        /// CustomerSearchablePickList, depending on a feature check.
        /// </summary>
        public ListSearchablePickList Customer { get; set; }

        /// <summary>
        /// Comes from MultilineTextEditControlFactory; only its GetView() result is added to the
        /// table.
        /// </summary>
        public IMultilineTextEditor Description { get; set; }

        /// <summary>
        /// Invoked each time the Description text binding updates, if a handler is attached.
        /// </summary>
        public System.Action OnRefreshCoachMark;

        /// <summary>
        /// Builds every section before any data is bound, so each cell field is set by the time
        /// Bind runs.
        /// </summary>
        public JobDetailTableView(Context context) : base(context)
        {
            // We don't need our table to update until we've populated all the cells, so let's suspend updates.
            // However, we must be sure to call ResumeItemsChanged() in case an exception is thrown.
            SuspendItemsChanged();
            try
            {
                // The section order here is the order the screen shows, from the overview header
                // at the top to the custom fields.
                Sections = new TableViewSectionCollection
                {
                    CreateDetailOverviewSection(),
                    CreateTimerSection(),
                    CreateStatusSection(),
                    CreateCustomerInfoSection(),
                    CreateJobInfoSection(),
                    CreateTasksSection(),
                    CreateCopyTasksFromEstimateSection(),
                    CreateContactInfoSection(),
                    CreateCustomInfoSection()
                };

                // The staff section is kept in a readonly field because Bind shows or hides it
                // later; a readonly field can only be set in the constructor.
                _staffSection = CreateStaffSection();
                Sections.Add(_staffSection);
                // Audit rows stay last, after the staff section.
                Sections.Add(CreateAuditSection());
            }
            finally
            {
                // Runs even when a Create method throws, so the table is never left with updates
                // suspended.
                ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Connects every cell to the view model, then refreshes the table once at the end.
        /// </summary>
        public void Bind(object item)
        {
            var jobViewModel = item as JobDetailViewModel;

            // The cast yields null for a null item or for any other type, so both cases throw here
            // before anything is subscribed.
            _viewModel = jobViewModel ?? throw new ArgumentNullException("item");
            // Keeps the timer buttons in step with saves; OnUnbind removes this handler.
            _viewModel.Saved += viewModel_Saved;

            var appContext = AppContext.Current;

            // The left badge gets only a style here; its text is bound to JobNumber just below.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            // Overview bindings use the Job object as their source with plain property names,
            // while most later bindings use the view model with "Job." paths.
            _overviewControl.Bindings.Add("MainTitle", _viewModel.Job, "CustomerName");
            _overviewControl.Bindings.Add("RightBadgeProperties", _viewModel.Job, "JobStatus", BindingMode.OneWay, new JobStatusToBadgePropertiesConverter());
            _overviewControl.Bindings.Add("LeftBadgeText", _viewModel.Job, "JobNumber");
            _overviewControl.Bindings.Add("FirstRowOfDetails", _viewModel.Job, "SiteAddress");
            // Each overview button is disabled by a converter applied to one Job string: site
            // address, customer email, primary phone number or primary mobile number.
            _overviewControl.Bindings.Add("FirstButtonDisabled", _viewModel.Job, "SiteAddress", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            // The tap delegates are fixed actions on the view model; only the disabled state comes
            // from bindings.
            _overviewControl.FirstButtonTapped = () => _viewModel.GetDirectionsToJob();
            _overviewControl.Bindings.Add("SecondButtonDisabled", _viewModel.Job, "CustomerEmail", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => _viewModel.NewEmail();
            _overviewControl.Bindings.Add("ThirdButtonDisabled", _viewModel.Job, "PrimaryPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => _viewModel.ShowCallingOptions();
            _overviewControl.Bindings.Add("FourthButtonDisabled", _viewModel.Job, "PrimaryMobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FourthButtonTapped = () => _viewModel.ShowMessagingOptions();
            // The converter is given Gone and Visible, so whether the header shows depends on the
            // job's IsNewJob flag.
            _overviewControl.Bindings.Add("Visibility", _viewModel.Job, "IsNewJob", BindingMode.OneWay, new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible));


            // The timer buttons have no bindings, so they take their first state from the view
            // model here.
            UpdateTimerButton();

            // Items are set directly from the view model; only the selection is bound.
            _jobStatus.ItemsSource = _viewModel.JobStatuses;
            _jobStatus.Bindings.Add("SelectedItem", _viewModel, "Job.JobStatus");

            Customer.Bindings.Add("SelectedItem", _viewModel, "Job.Customer");
            // The same CanUpdate flag drives both the enabled state and the add button, so a job
            // that cannot be updated shows a locked customer picker with no add button.
            Customer.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            Customer.Bindings.Add("IsAddButtonVisible", _viewModel, "Job.CanUpdate");

            // The location list follows the selected customer through the
            // Job.Customer.CustomerLocations path.
            _customerLocation.Bindings.Add("ItemsSource", _viewModel, "Job.Customer.CustomerLocations");
            _customerLocation.Bindings.Add("SelectedItem", _viewModel, "Job.CustomerLocation");
            _customerLocation.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _customerLocation.Bindings.Add("IsAddButtonVisible", _viewModel, "Job.CanUpdate");

            _customerRef.Bindings.Add("Text", _viewModel, "Job.CustomerRef");
            _customerRef.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            // Display only; the cell was created disabled in CreateStatusSection.
            _jobNumber.Bindings.Add("Text", _viewModel, "Job.JobNumber");

            // Uses the Job object as source, and its enabled flag is bound to "Enabled" rather
            // than "IsEnabled".
            _pricingLevel.Bindings.Add("SelectedItem", _viewModel.Job, "PriceGroup");
            _pricingLevel.Bindings.Add("Enabled", _viewModel.Job, "CanUpdate");

            _jobType.Bindings.Add("SelectedItem", _viewModel, "Job.JobType");
            _jobType.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            _jobType2.Bindings.Add("SelectedItem", _viewModel, "Job.JobType2");
            _jobType2.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            // Text holds the typed address and SelectedItem holds the chosen geocoded address, so
            // the two can be set separately.
            _siteAddress.Bindings.Add("Text", _viewModel, "Job.SiteAddress");
            _siteAddress.Bindings.Add("SelectedItem", _viewModel, "Job.GeoAddress");
            // Shows an image picked by the converter from Job.HasLocation; this is why the cell's
            // automatic accessory update is turned off when it is created.
            _siteAddress.Bindings.Add("RightAccessoryImage", _viewModel, "Job.HasLocation", BindingMode.OneWay, new JobHasLocationToImageConverter(Context));
            _siteAddress.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            // The bound property name depends on the MarkupInDescription feature, and each update
            // also asks the screen to refresh its coach mark.
            Description.Bindings.AddWithUpdateCallback("Text", _viewModel.Job, GetJobDescriptionBinding(), () => this.OnRefreshCoachMark?.Invoke());
            Description.Bindings.Add("IsEnabled", _viewModel.Job, "CanUpdate");

            // Editable tasks show the add button; when tasks cannot be updated the inverted flag
            // shows the no-items hint instead.
            _tasksSection.Bindings.Add("IsAddButtonVisible", _viewModel, "Job.CanUpdateTasks", BindingMode.OneWay);
            _tasksSection.Bindings.Add("IsNoItemsHintVisible", _viewModel, "Job.CanUpdateTasks", BindingMode.OneWay, new InvertedBooleanConverter());
            _tasksSection.Bindings.Add("ItemsSource", _viewModel, "Job.JobTasks", BindingMode.OneWay);

            // Only roles that can access estimates get a button whose visibility follows
            // CanUpdateTasks; for every other role it is hidden and never bound.
            if (appContext.StaffMember.Role.CanAccessEstimates)
            {
                _copyTasksFromEstimateButton.Bindings.Add("IsVisible", _viewModel, "Job.CanUpdateTasks", BindingMode.OneWay);
            }
            else
            {
                _copyTasksFromEstimateButton.IsVisible = false;
            }
            
            _contactPerson.Bindings.Add("Text", _viewModel, "Job.JobContact");
            _contactPerson.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            _phoneNumber.Bindings.Add("Text", _viewModel, "Job.JobContactPhoneNumber");
            _phoneNumber.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            // Each phone field asks the view model for template options when it needs them, not
            // once at bind time.
            _phoneNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();

            _mobileNumber.Bindings.Add("Text", _viewModel, "Job.JobContactMobileNumber");
            _mobileNumber.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _mobileNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();

            _occupantName.Bindings.Add("Text", _viewModel, "Job.SiteContact");
            _occupantName.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            _occupantPhoneNumber.Bindings.Add("Text", _viewModel, "Job.SiteContactPhoneNumber");
            _occupantPhoneNumber.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _occupantPhoneNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();

            _occupantMobileNumber.Bindings.Add("Text", _viewModel, "Job.SiteContactMobileNumber");
            _occupantMobileNumber.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _occupantMobileNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();

            _custom1.Bindings.Add("Text", _viewModel, "Job.Custom1");
            _custom1.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
				
            _custom2.Bindings.Add("Text", _viewModel, "Job.Custom2");
            _custom2.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            _custom3.Bindings.Add("Text", _viewModel, "Job.Custom3");
            _custom3.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            _custom4.Bindings.Add("Text", _viewModel, "Job.Custom4");
            _custom4.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            // With MultipleLabourers on, a sole trader sees the staff section only when the job
            // has a staff member other than themselves; with the feature off the section always
            // shows.
            FeatureToggleHelper.IfFeatureEnabled(Feature.MultipleLabourers,
                () =>
                {
                    // For example, a sole trader whose job lists only their own staff id makes Any
                    // return false, so the section is hidden; one other staff member makes it
                    // visible. A null Job also hides it for a sole trader.
                    if (_viewModel.IsSoleTrader && (_viewModel.Job == null || !_viewModel.Job.JobStaffMembers.Any(jsm => jsm.StaffMemberId != appContext.StaffMember.Id)))
                    {
                        // The header is hidden too, so no empty title is left behind, and
                        // BindStaff is skipped.
                        _staffSection.IsVisible = false;
                        _staffSection.IsHeaderVisible = false;
                    }
                    else
                    {
                        _staffSection.IsVisible = true;
                        _staffSection.IsHeaderVisible = true;
                        BindStaff();
                    }
                },
                () =>
                {
                    _staffSection.IsVisible = true;
                    _staffSection.IsHeaderVisible = true;
                    BindStaff();
                });

            // Audit rows are read-only; the date goes through DateTimeToStringTypeConverter for
            // display.
            _createdBy.Bindings.Add("Text", _viewModel, "Job.CreatedBy");
            _createdOn.Bindings.Add("Text", _viewModel, "Job.CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter());

            // One refresh after all bindings, to match the suspended build in the constructor.
            NotifyItemsChanged();

            ScrollToTop();
        }

        /// <summary>
        /// Binds the staff caption; whether the row can be used depends on the current user's role.
        /// </summary>
        private void BindStaff()
        {
            _staff.Bindings.Add("Text", _viewModel, "Job.StaffCaption");

            // Dispatchers get the enabled state and the right accessory bound to CanUpdate; other
            // roles get a fixed disabled row with no accessory.
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                _staff.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
                _staff.Bindings.Add("RightItemAccessoryType", _viewModel, "Job.CanUpdate", BindingMode.OneWay,
                    new BooleanToListItemAccessoryTypeConverter());
            }
            else
            {
                _staff.IsEnabled = false;
                _staff.RightItemAccessoryType = ListItemAccessoryType.Gone;
            }
        }

        /// <summary>
        /// Returns the Job property name for the description binding; the feature is checked once,
        /// when Bind runs.
        /// </summary>
        private string GetJobDescriptionBinding()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.MarkupInDescription) ? "FormattedDescription" : "Description";
        }

        /// <summary>
        /// Detaches the Saved handler before base cleanup, so later saves no longer update this
        /// view.
        /// </summary>
        protected override void OnUnbind()
        {
            _viewModel.Saved -= viewModel_Saved;

            base.OnUnbind();
        }

        /// <summary>
        /// A save may change the view model's timer flags, so the buttons are redrawn from them.
        /// </summary>
        void viewModel_Saved(object sender, EventArgs e)
        {
            UpdateTimerButton();
        }

        /// <summary>
        /// Creates the header section with one cell, the overview control, and gives each of its
        /// four buttons an active image, a disabled image and a caption.
        /// </summary>
        private TableViewSection CreateDetailOverviewSection()
        {
            TableViewSection section = new TableViewSection(Context);
            _overviewControl = new DetailOverviewControl(Context);
            _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
            _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);

            section.Add(_overviewControl);
            return section;
        }

        /// <summary>
        /// Both buttons toggle: the handler checks the view model's flags when clicked to decide
        /// which action to run, and UpdateTimerButton changes the text to match.
        /// </summary>
        private TableViewSection CreateTimerSection()
        {
            _timerStartStopButton = new ListButton(Context);
            _timerStartStopButton.ButtonClick += (a, b) =>
                {
                    // When the start flag is false this calls StopTimer; that branch depends on
                    // UpdateTimerButton hiding the button whenever neither start nor stop applies.
                    if (_viewModel.IsStartTimerButtonVisible)
                        _viewModel.StartTimer();
                    else
                        _viewModel.StopTimer();
                };

            _timerPauseResumeButton = new ListButton(Context);
            _timerPauseResumeButton.ButtonClick += (a, b) =>
                {
                    if (_viewModel.IsPauseTimerButtonVisible)
                        _viewModel.PauseTimer();
                    else
                        _viewModel.ResumeTimer();
                };

            // The section has no header; it holds the two buttons in this order.
            return new TableViewSection(Context)
                {
                    _timerStartStopButton,
                    _timerPauseResumeButton
                };
        }

        /// <summary>
        /// Sets text, style and visibility of both timer buttons from the view model flags, so
        /// _viewModel must be set before this runs.
        /// </summary>
        private void UpdateTimerButton()
        {
            // Start is checked before Stop, so if both flags were true the button would show
            // Start; a button is hidden when neither of its flags is set.
            if (_viewModel.IsStartTimerButtonVisible)
            {
                _timerStartStopButton.SystemButtonType = SystemButtonType.Success;
                _timerStartStopButton.Text = AppStrings.StartTimer;
                _timerStartStopButton.IsVisible = true;
            }
            else if (_viewModel.IsStopTimerButtonVisible)
            {
                _timerStartStopButton.SystemButtonType = SystemButtonType.Danger;
                _timerStartStopButton.Text = AppStrings.StopTimer;
                _timerStartStopButton.IsVisible = true;
            }
            else
            {
                _timerStartStopButton.IsVisible = false;
            }

            // Pause is checked before Resume in the same way.
            if (_viewModel.IsPauseTimerButtonVisible)
            {
                _timerPauseResumeButton.SystemButtonType = SystemButtonType.Primary;
                _timerPauseResumeButton.Text = AppStrings.PauseTimer;
                _timerPauseResumeButton.IsVisible = true;
            }
            else if (_viewModel.IsResumeTimerButtonVisible)
            {
                _timerPauseResumeButton.SystemButtonType = SystemButtonType.Success;
                _timerPauseResumeButton.Text = AppStrings.ResumeTimer;
                _timerPauseResumeButton.IsVisible = true;
            }
            else
            {
                _timerPauseResumeButton.IsVisible = false;
            }
        }

        /// <summary>
        /// Also creates the job number cell, which sits in this section above the status.
        /// </summary>
        private TableViewSection CreateStatusSection()
        {
            _jobNumber = new ListLabelledTextView(Context, AppStrings.JobNumber);
            _jobNumber.IsEnabled = false;
            _jobStatus = new ListPickList(Context, AppStrings.JobStatus);
            _jobStatus.DisplayPath = "Description";
            // A job always keeps a status; the picker will not let the user clear it.
            _jobStatus.AllowUnselect = false;

            return new TableViewSection(Context)
                {
                    _jobNumber,
                    _jobStatus
                };
        }

        /// <summary>
        /// The customer cell's type depends on the MultipleLabourers setting; both branches set the
        /// same display, hint, search and add behaviour, and both assign Customer before the
        /// section uses it.
        /// </summary>
        private TableViewSection CreateCustomerInfoSection()
        {
            if (!AppSettings.IsFeatureEnabled(Feature.MultipleLabourers))
            {
                Customer = new ListSearchablePickList(Context, AppStrings.Customer);
                Customer.DisplayPath = "CustomerName";
                Customer.Hint = AppStrings.Required;
                Customer.SearchHint = AppStrings.SearchForCustomer;
                Customer.NoItemsHint = AppStrings.CustomerNotFound;
                Customer.IsNoItemsHintVisible = true;
                Customer.IsMultiline = true;
                Customer.ListViewItemViewType = typeof(CustomerListItemView);
                // Searches go to the view model, which answers through the callback carried in the
                // event args.
                Customer.Search += (s, e) => _viewModel.SearchForCustomer(e.SearchText, e.Callback);

                Customer.AddButtonClick += (s, e) =>
                    {
                        // The picker is popped from the workspace first, then the view model is
                        // asked to add a customer.
                        Customer.PopFromWorkspace();
                        _viewModel.AddNewCustomer();
                    };
            }
            else
            {
                var customer = new CustomerSearchablePickList(Context, AppStrings.Customer);
                customer.DisplayPath = "CustomerName";
                customer.Hint = AppStrings.Required;
                customer.SearchHint = AppStrings.SearchForCustomer;
                customer.NoItemsHint = AppStrings.CustomerNotFound;
                customer.IsNoItemsHintVisible = true;
                customer.IsMultiline = true;
                customer.ListViewItemViewType = typeof(CustomerListItemView);
                customer.Search += (s, e) => _viewModel.SearchForCustomer(e.SearchText, e.Callback);

                customer.AddButtonClick += (s, e) =>
                {
                    customer.PopFromWorkspace();
                    _viewModel.AddNewCustomer();
                };

                // Only this type gets the extra panel shown when no customers exist and a button
                // that carries the search text.
                customer.AddButtonType = SystemButtonType.Primary;
                customer.AddButtonText = AppStrings.CustomerSearchAddButton;

                customer.IsNoneExistVisible = true;
                customer.NoneExistTitle = AppStrings.CustomerSearchNoneExistTitle;
                customer.NoneExistSubtext = AppStrings.CustomerSearchNoneExistSubtext;
                customer.NoneExistAddButtonText = AppStrings.CustomerSearchNoneExistAddButton;
                customer.NoneExistAddButtonTap += (s, e) =>
                {
                    customer.PopFromWorkspace();
                    _viewModel.AddNewCustomer();
                };

                customer.ButtonWithSearchTextCaption = AppStrings.CustomerSearchAddButtonWithText;
                customer.ButtonWithSearchTextClick += (s, e) => 
                {
                    customer.PopFromWorkspace();
                    // Passes the event args on, so the new customer can start from what was typed.
                    _viewModel.AddNewCustomer(e);
                };

                Customer = customer;
            }

            _customerLocation = new ListPickList(Context, AppStrings.CustomerLocation);
            _customerLocation.DisplayPath = "LocationName";
            _customerLocation.IsMultiline = true;
            // Unlike the status, a location can be cleared.
            _customerLocation.AllowUnselect = true;
            _customerLocation.AddButtonClick += (s, e) =>
                {
                    _customerLocation.PopFromWorkspace();
                    _viewModel.AddNewCustomerLocation();
                };

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference);
            _customerRef.Orientation = Orientation.Vertical;

            return new TableViewSection(Context, AppStrings.CustomerInformation)
                {
                    Customer,
                    _customerLocation,
                    _customerRef
                };
        }

        private TableViewSection CreateJobInfoSection()
        {
            // Item sources come from the domain context's active lists when the view is built, not
            // from the view model.
            _pricingLevel = new ListPickList(Context, AppStrings.PriceGroup)
                {
                    ItemsSource = MellatraDomainContext.Default.ActivePriceGroups,
                    DisplayPath = "Description",
                    AllowUnselect = true
                };

            _jobType = new ListPickList(Context, AppContext.Current.SystemOptions.JobTypeDisplayName)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveJobTypes,
                    DisplayPath = "Description",
                    AllowUnselect = true
                };

            _jobType2 = new ListPickList(Context, AppContext.Current.SystemOptions.JobType2DisplayName)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveJobType2s,
                    DisplayPath = "Description",
                    AllowUnselect = true
                };

            // Address text is editable and wraps to at most six lines; the accessory image is left
            // to the HasLocation binding set in Bind.
            _siteAddress = new AddressSearchablePickList(Context, AppStrings.SiteAddress)
                {
                    DisplayPath = "FormattedAddress",
                    SearchHint = AppStrings.FindAddress,
                    IsTextEditable = true,
                    IsMultiline = true,
                    MaxLines = 6,
                    Orientation = Orientation.Vertical,
                    Gravity = GravityFlags.Left,
                    NoItemsHint = AppStrings.AddressNotFound,
                    IsNoItemsHintVisible = true,
                    AutoUpdateRightItemAccessoryType = false
                };
            _siteAddress.UseAsync = true;
            // Searches run asynchronously through the view model and are awaited inside the
            // handler.
            _siteAddress.SearchAsync += async (string searchText) => await _viewModel.SearchForAddressAsync(searchText);
            
            Description = MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description);
            Description.Orientation = Orientation.Vertical;

            // The description editor is added through GetView(), since the field holds the editor
            // interface rather than a view.
            return new TableViewSection(Context, AppStrings.JobInformation)
            {
                _pricingLevel,
                _jobType,
                _jobType2,
                _siteAddress,
                Description.GetView()
            };
        }

        /// <summary>
        /// The task list section shows every item with JobTaskListItemView and sends item clicks
        /// and add clicks to the view model.
        /// </summary>
        private TableViewSection CreateTasksSection()
        {
            _tasksSection = new TableViewListSection(Context, true);
            _tasksSection.HeaderText = AppStrings.JobTasks;
            _tasksSection.IsHeaderVisible = true;
            _tasksSection.NoItemsHint = AppStrings.NoJobTasks;
            _tasksSection.AddButtonText = AppStrings.AddNewJobTask;
            _tasksSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTaskListItemView);
            _tasksSection.ItemClick += (s, e) =>
                {
                    // The cast expects the list to contain only JobTaskEntity items; any other
                    // item type throws here.
                    var jobTask = (JobTaskEntity)e.Item;
                    _viewModel.EditJobTask(jobTask);
                };
            _tasksSection.AddButtonClick += (s, e) => _viewModel.AddNewJobTask();

            return _tasksSection;
        }

        /// <summary>
        /// The button runs SelectEstimateAndCopyToTasks on the view model; Bind decides if it is
        /// visible.
        /// </summary>
        private TableViewSection CreateCopyTasksFromEstimateSection()
        {
            _copyTasksFromEstimateSection = new TableViewSection(Context);
            _copyTasksFromEstimateSection.IsHeaderVisible = false;

            _copyTasksFromEstimateButton = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyJobTasksFromEstimate, () => _viewModel.SelectEstimateAndCopyToTasks());
            _copyTasksFromEstimateSection.Add(_copyTasksFromEstimateButton);

            return _copyTasksFromEstimateSection;
        }

        /// <summary>
        /// Creates the job contact fields and then the site contact fields; the phone cells take
        /// their template options delegate in Bind.
        /// </summary>
        private TableViewSection CreateContactInfoSection()
        {
            _contactPerson = new ListLabelledEditText(Context, AppStrings.JobContact);
            _phoneNumber = new ListPhoneNumberEditText(Context, AppStrings.JobContactPhoneNumber);
            _mobileNumber = new ListPhoneNumberEditText(Context, AppStrings.JobContactMobileNumber);
            _occupantName = new ListLabelledEditText(Context, AppStrings.SiteContact);
            _occupantPhoneNumber = new ListPhoneNumberEditText(Context, AppStrings.SiteContactPhoneNumber);
            _occupantMobileNumber = new ListPhoneNumberEditText(Context, AppStrings.SiteContactMobileNumber);

            return new TableViewSection(Context, AppStrings.ContactInformation)
                {
                    _contactPerson,
                    _phoneNumber,
                    _mobileNumber,
                    _occupantName,
                    _occupantPhoneNumber,
                    _occupantMobileNumber
                };
        }

        /// <summary>
        /// One section of four free-text fields, labelled by the system options.
        /// </summary>
        private TableViewSection CreateCustomInfoSection()
        {
            _custom1 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom1DisplayName);
            _custom2 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom2DisplayName);
            _custom3 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom3DisplayName);
            _custom4 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom4DisplayName);

            return new TableViewSection(Context, AppStrings.CustomInformation)
                {
                    _custom1,
                    _custom2,
                    _custom3,
                    _custom4
                };
        }

        /// <summary>
        /// Clicking the staff row asks the view model to select staff; whether the row is enabled
        /// is set in BindStaff.
        /// </summary>
        private TableViewSection CreateStaffSection()
        {
            _staff = new ListTextView(Context);
            _staff.ItemClick += (s, e) => _viewModel.SelectStaff();

            return new TableViewSection(Context, AppStrings.Staff)
            {
                _staff
            };
        }

        /// <summary>
        /// Both rows are created disabled, so the audit values are shown but cannot be edited.
        /// </summary>
        private TableViewSection CreateAuditSection()
        {
            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy);
            _createdBy.IsEnabled = false;
            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn);
            _createdOn.IsEnabled = false;

            return new TableViewSection(Context, AppStrings.AuditInformation)
                {
                    _createdBy,
                    _createdOn
                };
        }
    }
}
