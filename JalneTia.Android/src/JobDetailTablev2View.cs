/*
 * Builds the scrolling job detail form as a table of sections and binds every control to a
 * JobDetailViewModel. The constructor runs one factory method per section, and each one creates
 * that section's controls and stores them in fields. Bind later uses those fields to attach
 * property bindings, click handlers and role-based visibility. The controls therefore exist before
 * any view model is present, and Bind must run before any handler that reads _viewModel fires. A
 * Saved event from the view model refreshes the timer buttons until OnUnbind detaches the handler.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using JalneTia.Common;
namespace JalneTia
{
    /// <summary>
    /// Bind accepts only a JobDetailViewModel; the controls are created by the section factories
    /// called from the constructor.
    /// </summary>
    public class JobDetailTablev2View : TableView, IBind
    {
        /// <summary>
        /// Stays null until Bind runs, so every click and search handler added in the constructor
        /// dereferences it only at event time.
        /// </summary>
        private JobDetailViewModel _viewModel;

        /// <summary>
        /// Exposed publicly, together with Description, while the other controls stay private
        /// fields.
        /// </summary>
        public ListSearchablePickList Customer { get; set; }

        private ListButton _timerStartStopButton;

        private ListButton _timerPauseResumeButton;

        private ListPickList _jobStatus;

        private ListPickList _customerLocation;

        private ListLabelledEditText _customerRef;

        private ListPickList _jobType;

        private ListPickList _jobType2;

        private ListSearchablePickList _siteAddress;

        public IMultilineTextEditor Description { get; set; }

        private TableViewListSection _tasksSection;

        private TableViewSection _copyTasksFromEstimateSection;

        private ListButton _copyTasksFromEstimateButton;

        private ListLabelledEditText _contactPerson;

        private ListPhoneNumberEditText _phoneNumber;

        private ListPhoneNumberEditText _mobileNumber;

        private ListLabelledEditText _occupantName;

        private ListPhoneNumberEditText _occupantPhoneNumber;

        private ListPhoneNumberEditText _occupantMobileNumber;

        private ListLabelledEditText _custom1;

        private ListLabelledEditText _custom2;

        private ListLabelledEditText _custom3;

        private ListLabelledEditText _custom4;

        private ListTextView _staff;

        private ListLabelledTextView _createdBy;

        private ListLabelledTextView _createdOn;

        private ListPickList _pricingLevel;

        private DetailOverviewControl _overviewControl;

        /// <summary>
        /// Readonly because it is assigned once in the constructor; it is always added to Sections,
        /// and Bind only toggles its visibility.
        /// </summary>
        private readonly TableViewSection _staffSection;

        /// <summary>
        /// Invoked by the description binding's update callback in Bind, so a subscriber hears when
        /// the description text changes.
        /// </summary>
        public Action OnRefreshCoachMark;

        public JobDetailTablev2View(Context context)
            : base(context)
        {
            // The finally block makes sure ResumeItemsChanged runs even if a section factory
            // throws, so item-change notifications are never left suspended.
            SuspendItemsChanged();

            try
            {
                // base sections
                Sections = new TableViewSectionCollection
                               {
                                   CreateDetailOverviewSection(),
                                   CreateTimerSection(),
                                   CreateCustomerInfoSection(),
                                   CreateJobInfoSection(),
                                   CreateTasksSection(),
                                   CreateCopyTasksFromEstimateSection(),
                                   CreateContactInfoSection(),
                                   CreateCustomInfoSection(),
                               };

                // conditional sections
                _staffSection = CreateStaffSection();
                // The field is kept so that Bind can show or hide this section later without
                // searching Sections for it.
                Sections.Add(_staffSection);

                // always visible sections
                Sections.Add(CreateAuditSection());
            }
            finally
            {
                ResumeItemsChanged();
            }
        }

        public void Bind(object item)
        {
            // The 'as' cast yields null for a wrong type, so both null and a
            // non-JobDetailViewModel argument throw ArgumentNullException named "item".
            _viewModel = item as JobDetailViewModel ?? throw new ArgumentNullException("item");
            // This subscription is paired with the unsubscribe in OnUnbind.
            _viewModel.Saved += viewModel_Saved;

            var context = AppContext.Current;

            // overview
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.Bindings.Add("MainTitle", _viewModel.Job, "CustomerName");
            _overviewControl.Bindings.Add("RightBadgeProperties", _viewModel.Job, "JobStatus", BindingMode.OneWay, new JobStatusToBadgePropertiesConverter());
            _overviewControl.Bindings.Add("LeftBadgeText", _viewModel.Job, "JobNumber");
            _overviewControl.Bindings.Add("FirstRowOfDetails", _viewModel.Job, "SiteAddress");
            // Each inverted converter returns true when the bound string has no content. For
            // example, an empty SiteAddress disables the navigate button, and the same rule ties
            // email, call and message to their fields.
            _overviewControl.Bindings.Add("FirstButtonDisabled", _viewModel.Job, "SiteAddress", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () => _viewModel.GetDirectionsToJob();
            _overviewControl.Bindings.Add("SecondButtonDisabled", _viewModel.Job, "CustomerEmail", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => _viewModel.NewEmail();
            _overviewControl.Bindings.Add("ThirdButtonDisabled", _viewModel.Job, "PrimaryPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => _viewModel.ShowCallingOptions();
            _overviewControl.Bindings.Add("FourthButtonDisabled", _viewModel.Job, "PrimaryMobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FourthButtonTapped = () => _viewModel.ShowMessagingOptions();
            // Switches the whole overview between Gone and Visible according to the job's IsNewJob
            // flag.
            _overviewControl.Bindings.Add("Visibility", _viewModel.Job, "IsNewJob", BindingMode.OneWay, new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible));

            // timer
            UpdateTimerButton();

            // customer info
            _jobStatus.ItemsSource = _viewModel.JobStatuses;
            _jobStatus.Bindings.Add("SelectedItem", _viewModel, "Job.JobStatus");
            Customer.Bindings.Add("SelectedItem", _viewModel, "Job.Customer");
            Customer.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            Customer.Bindings.Add("IsAddButtonVisible", _viewModel, "Job.CanUpdate");
            // The location choices follow the currently selected customer through the path
            // Job.Customer.CustomerLocations, so picking a different customer changes the list.
            _customerLocation.Bindings.Add("ItemsSource", _viewModel, "Job.Customer.CustomerLocations");
            _customerLocation.Bindings.Add("SelectedItem", _viewModel, "Job.CustomerLocation");
            _customerLocation.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _customerLocation.Bindings.Add("IsAddButtonVisible", _viewModel, "Job.CanUpdate");
            _customerRef.Bindings.Add("Text", _viewModel, "Job.CustomerRef");
            _customerRef.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            // pricing level
            _pricingLevel.Bindings.Add("SelectedItem", _viewModel.Job, "PriceGroup");
            _pricingLevel.Bindings.Add("Enabled", _viewModel.Job, "CanUpdate");

            // job info
            _jobType.Bindings.Add("SelectedItem", _viewModel, "Job.JobType");
            _jobType.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _jobType2.Bindings.Add("SelectedItem", _viewModel, "Job.JobType2");
            _jobType2.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _siteAddress.Bindings.Add("Text", _viewModel, "Job.SiteAddress");
            _siteAddress.Bindings.Add("SelectedItem", _viewModel, "Job.GeoAddress");
            _siteAddress.Bindings.Add("RightAccessoryImage", _viewModel, "Job.HasLocation", BindingMode.OneWay, new JobHasLocationToImageConverter(Context));
            _siteAddress.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            // The bound property name depends on a feature toggle (see GetJobDescriptionBinding).
            // The callback raises OnRefreshCoachMark whenever the binding updates the text.
            Description.Bindings.AddWithUpdateCallback("Text", _viewModel.Job, GetJobDescriptionBinding(), () => { OnRefreshCoachMark?.Invoke(); });
            Description.Bindings.Add("IsEnabled", _viewModel.Job, "CanUpdate");

            // tasks
            _tasksSection.Bindings.Add("IsAddButtonVisible", _viewModel, "Job.CanUpdateTasks", BindingMode.OneWay);
            // Negating CanUpdateTasks shows the no-items hint only when tasks cannot be edited,
            // because the add button takes its place otherwise.
            _tasksSection.Bindings.Add("IsNoItemsHintVisible", _viewModel, "Job.CanUpdateTasks", BindingMode.OneWay, new InvertedBooleanConverter());
            _tasksSection.Bindings.Add("ItemsSource", _viewModel, "Job.JobTasks", BindingMode.OneWay);
            // Users whose role cannot access estimates get the copy button hidden permanently with
            // no binding; other users see it only while tasks are editable.
            if (context.StaffMember.Role.CanAccessEstimates)
            {
                _copyTasksFromEstimateButton.Bindings.Add("IsVisible", _viewModel, "Job.CanUpdateTasks", BindingMode.OneWay);
            }
            else
            {
                _copyTasksFromEstimateButton.IsVisible = false;
            }

            // contact info
            _contactPerson.Bindings.Add("Text", _viewModel, "Job.JobContact");
            _contactPerson.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _phoneNumber.Bindings.Add("Text", _viewModel, "Job.JobContactPhoneNumber");
            _phoneNumber.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            // The phone fields fetch template options from the view model lazily, at the moment
            // they need them.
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

            // custom info
            _custom1.Bindings.Add("Text", _viewModel, "Job.Custom1");
            _custom1.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _custom2.Bindings.Add("Text", _viewModel, "Job.Custom2");
            _custom2.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _custom3.Bindings.Add("Text", _viewModel, "Job.Custom3");
            _custom3.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
            _custom4.Bindings.Add("Text", _viewModel, "Job.Custom4");
            _custom4.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");

            // staff (hidden for a sole trader unless other staff are assigned)
            if (!_viewModel.IsSoleTrader || _viewModel.Job?.JobStaffMembers.Any(jsm => jsm.StaffMemberId != context.StaffMember.Id) == true)
            {
                _staffSection.IsVisible = true;
                _staffSection.IsHeaderVisible = true;
                // Staff bindings are only attached when the section is visible.
                BindStaff();
            }
            else
            {
                _staffSection.IsVisible = false;
                _staffSection.IsHeaderVisible = false;
            }

            // audit info
            _createdBy.Bindings.Add("Text", _viewModel, "Job.CreatedBy");
            _createdOn.Bindings.Add("Text", _viewModel, "Job.CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter());

            // all done - scroll to the top for convenience
            NotifyItemsChanged();
            ScrollToTop();
        }

        /// <summary>
        /// The staff caption is always bound. Only users whose role can dispatch jobs get an
        /// editable row with an accessory that follows Job.CanUpdate; everyone else gets a disabled
        /// row with no accessory.
        /// </summary>
        private void BindStaff()
        {
            _staff.Bindings.Add("Text", _viewModel, "Job.StaffCaption");

            // select
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                _staff.Bindings.Add("IsEnabled", _viewModel, "Job.CanUpdate");
                _staff.Bindings.Add("RightItemAccessoryType", _viewModel, "Job.CanUpdate", BindingMode.OneWay, new BooleanToListItemAccessoryTypeConverter());
            }
            else
            {
                _staff.IsEnabled = false;
                _staff.RightItemAccessoryType = ListItemAccessoryType.Gone;
            }
        }

        /// <summary>
        /// Returns the name of the job property the description text binds to: FormattedDescription
        /// when the DescriptionMaxCharCount feature is on, otherwise Description.
        /// </summary>
        private string GetJobDescriptionBinding()
        {
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.DescriptionMaxCharCount))
            {
                return "FormattedDescription";
            }
            else
            {
                return "Description";
            }
        }

        protected override void OnUnbind()
        {
            // Detaches the handler attached in Bind, so a saved view model no longer updates this
            // view after it is unbound.
            _viewModel.Saved -= viewModel_Saved;

            base.OnUnbind();
        }

        /// <summary>
        /// A save can change which timer actions apply, so the button texts, colours and visibility
        /// are recomputed.
        /// </summary>
        private void viewModel_Saved(object sender, EventArgs e)
        {
            UpdateTimerButton();
        }

        /// <summary>
        /// Each of the four overview buttons gets an active image, a disabled image and a title
        /// here. Their tap handlers and disabled flags are attached later in Bind.
        /// </summary>
        private TableViewSection CreateDetailOverviewSection()
        {
            var overviewSection = new TableViewSection(Context);

            // overview
            _overviewControl = new DetailOverviewControl(Context);
            _overviewControl.SetFirstButton(
                ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context),
                ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context),
                AppStrings.NavigateTitle);
            _overviewControl.SetSecondButton(
                ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context),
                ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context),
                AppStrings.EmailTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context),
                ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context),
                AppStrings.CallTitle);
            _overviewControl.SetFourthButton(
                ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context),
                ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context),
                AppStrings.MessageTitle);

            overviewSection.Add(_overviewControl);

            return overviewSection;
        }

        /// <summary>
        /// The click handlers read the view model flags at click time rather than capturing state.
        /// For example, when IsStartTimerButtonVisible is false the first button is showing Stop,
        /// so a click calls StopTimer.
        /// </summary>
        private TableViewSection CreateTimerSection()
        {
            _timerStartStopButton = new ListButton(Context);
            _timerStartStopButton.ButtonClick += (a, b) =>
            {
                if (_viewModel.IsStartTimerButtonVisible)
                {
                    _viewModel.StartTimer();
                }
                else
                {
                    _viewModel.StopTimer();
                }
            };

            _timerPauseResumeButton = new ListButton(Context);
            _timerPauseResumeButton.ButtonClick += (a, b) =>
                {
                    if (_viewModel.IsPauseTimerButtonVisible)
                    {
                        _viewModel.PauseTimer();
                    }
                    else
                    {
                        _viewModel.ResumeTimer();
                    }
                };

            return new TableViewSection(Context)
            {
                _timerStartStopButton,
                _timerPauseResumeButton
            };
        }

        /// <summary>
        /// Start takes priority over Stop, and Pause over Resume. When neither flag of a pair is
        /// set, that button is hidden.
        /// </summary>
        private void UpdateTimerButton()
        {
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

        private TableViewSection CreateCustomerInfoSection()
        {
            Customer = new ListSearchablePickList(Context, AppStrings.Customer)
            {
                DisplayPath = "CustomerName",
                Hint = AppStrings.Required,
                SearchHint = AppStrings.SearchForCustomer,
                NoItemsHint = AppStrings.CustomerNotFound,
                IsNoItemsHintVisible = true,
                IsMultiline = true,
                ListViewItemViewType = typeof(CustomerListItemView)
            };
            // Forwards the typed text together with the control's callback, so the view model
            // decides how results get back to the list.
            Customer.Search += (s, e) => _viewModel.SearchForCustomer(e.SearchText, e.Callback);
            Customer.AddButtonClick += (s, e) =>
                {
                    Customer.PopFromWorkspace(false);
                    _viewModel.AddNewCustomer();
                };

            // AllowUnselect is false, so a job status cannot be cleared once one is chosen.
            _jobStatus = new ListPickList(Context, AppStrings.JobStatus)
            {
                DisplayPath = "Description",
                AllowUnselect = false
            };

            // Unlike the status, a customer location may be cleared.
            _customerLocation = new ListPickList(Context, AppStrings.CustomerLocation)
            {
                DisplayPath = "LocationName",
                IsMultiline = true,
                AllowUnselect = true
            };

            _customerLocation.AddButtonClick += (s, e) =>
                {
                    _customerLocation.PopFromWorkspace(false);
                    _viewModel.AddNewCustomerLocation();
                };

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference)
            {
                Orientation = Orientation.Vertical,
            };

            return new TableViewSection(Context)
            {
                Customer,
                _jobStatus,
                _customerLocation,
                _customerRef,
            };
        }
        private TableViewSection CreateJobInfoSection()
        {
            // The item lists for price group and both job types come from the domain context when
            // the form is built. The job type labels come from system options.
            _pricingLevel = new ListPickList(Context, AppStrings.PriceGroup)
            {
                ItemsSource = MellatraDomainContext.Default.ActivePriceGroups,
                DisplayPath = "Description",
                AllowUnselect = true,
            };

            _jobType = new ListPickList(Context, AppContext.Current.SystemOptions.JobTypeDisplayName)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveJobTypes,
                DisplayPath = "Description",
                AllowUnselect = true,
            };

            _jobType2 = new ListPickList(Context, AppContext.Current.SystemOptions.JobType2DisplayName)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveJobType2s,
                DisplayPath = "Description",
                AllowUnselect = true,
            };

            // AutoUpdateRightItemAccessoryType is off because Bind drives the right accessory
            // image from Job.HasLocation instead.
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
                AutoUpdateRightItemAccessoryType = false,
            };
            _siteAddress.UseAsync = true;
            // With UseAsync set, searching goes through this awaited handler into the view model's
            // address search.
            _siteAddress.SearchAsync += async searchText => await _viewModel.SearchForAddressAsync(searchText);

            // The factory returns an interface, so the section receives its underlying view
            // through GetView().
            Description = Framework.Controls.MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description);
            Description.Orientation = Orientation.Vertical;

            return new TableViewSection(Context, AppStrings.JobInformation)
            {
                _pricingLevel,
                _jobType,
                _jobType2,
                _siteAddress,
                Description.GetView()
            };
        }

        private TableViewSection CreateTasksSection()
        {
            _tasksSection = new TableViewListSection(Context, true)
            {
                HeaderText = AppStrings.JobTasks,
                IsHeaderVisible = true,
                NoItemsHint = AppStrings.NoJobTasks,
                AddButtonText = AppStrings.AddNewJobTask
            };
            // Every task row is rendered with JobTaskListItemView.
            _tasksSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTaskListItemView);
            _tasksSection.ItemClick += (s, e) =>
                {
                    // The cast assumes every task item is a JobTaskEntity; any other type would
                    // throw here.
                    var jobTask = (JobTaskEntity)e.Item;
                    _viewModel.EditJobTask(jobTask);
                };
            _tasksSection.AddButtonClick += (s, e) => _viewModel.AddNewJobTask();
            return _tasksSection;
        }

        /// <summary>
        /// The section header is hidden so the copy button sits directly under the task list; its
        /// visibility is decided in Bind.
        /// </summary>
        private TableViewSection CreateCopyTasksFromEstimateSection()
        {
            _copyTasksFromEstimateSection = new TableViewSection(Context);
            _copyTasksFromEstimateSection.IsHeaderVisible = false;
            _copyTasksFromEstimateButton = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyJobTasksFromEstimate, () =>
                {
                    _viewModel.SelectEstimateAndCopyToTasks();
                });
            _copyTasksFromEstimateSection.Add(_copyTasksFromEstimateButton);
            return _copyTasksFromEstimateSection;
        }

        /// <summary>
        /// The occupant fields are bound in Bind to the job's SiteContact properties.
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
                _occupantMobileNumber,
            };
        }

        /// <summary>
        /// The four custom field labels are read from system options when the form is built.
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
                _custom4,
            };
        }

        private TableViewSection CreateStaffSection()
        {
            _staff = new ListTextView(Context);
            // Tapping the staff row asks the view model to choose staff.
            _staff.ItemClick += (s, e) => _viewModel.SelectStaff();
            return new TableViewSection(Context, AppStrings.Staff)
            {
                _staff
            };
        }

        /// <summary>
        /// Both audit rows are disabled, so they are read-only; Bind converts the creation date to
        /// text.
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
