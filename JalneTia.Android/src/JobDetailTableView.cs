/*
 * Builds and binds the Android job detail screen as a table of sections. The sections are an
 * overview header with navigate, email, call and message buttons, optional timer and quick-note
 * buttons, customer and status fields, job address, job and site contacts, more options, staff,
 * optional job tasks and the activity log. The constructor creates the rows once, choosing
 * sections through feature access and feature flag checks, and keeps each row in a field. Bind
 * must run afterwards: it casts the item to the job view model, attaches legacy bindings from the
 * rows to the view model's Job, and wires row actions to view-model methods. OnUnbind detaches the
 * handlers Bind subscribed. Timer buttons are not bound; UpdateTimerButton sets their text, style
 * and visibility from view-model flags on Bind and after each save.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Graphics.Platform;
using JalneTia.Common.Application.TextAssistant.Enums;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Orientation = Android.Widget.Orientation;

namespace JalneTia
{
    public class JobDetailTableView : TableView, IBind
    {
        /// <summary>
        /// Resolved once in the constructor; together with the flag service it decides which
        /// sections and rows are created at all.
        /// </summary>
        private readonly IFeatureAccessService _featureAccessService;
        private readonly IFeatureFlagService _featureFlagService;
        /// <summary>
        /// Null until Bind runs, so every click handler and lambda below that reads it assumes Bind
        /// has already been called.
        /// </summary>
        private JobDetailViewModel _viewModel;
        /// <summary>
        /// Toggling start/stop and pause/resume buttons of the layout used when quick notes are
        /// off; null in the quick-note layout.
        /// </summary>
        private ListButton _timerStartStopButton;
        private ListButton _timerPauseResumeButton;

        /// <summary>
        /// Stop/pause pair and start/resume button of the quick-note layout; null when the other
        /// layout was built or timesheets are not accessible.
        /// </summary>
        private DoubleListButton _timerStopPauseButtons;
        private ListButton _timerStartResumeButton;
        private ListPickList _jobStatus;
        private ListLabelledEditText _customerRef;
        private ListPickList _jobType;
        private ListPickList _jobType2;
        private ListLabelledTextView _customInformation;
        private ListLabelledTextView _jobAddress;
        private TableViewListSection _tasksSection;
        private TableViewSection _copyTasksFromEstimateSection;
        private ListButton _copyTasksFromEstimateButton;
        private ListLabelledEditText _contactPerson;
        private ListPhoneNumberEditText _phoneNumber;
        private ListPhoneNumberEditText _mobileNumber;
        private ListLabelledEditText _occupantName;
        private ListPhoneNumberEditText _occupantPhoneNumber;
        private ListPhoneNumberEditText _occupantMobileNumber;
        private ListTextView _staff;
        private ListButton _shareJobDetail;
        private ListLabelledTextView _pricingLevel;
        private DetailOverviewControl _overviewControl;
        private readonly TableViewSection _staffSection;
        private TableViewSection _activityLog;
        /// <summary>
        /// Cached at construction so that one answer decides whether the job type pickers and
        /// custom information row exist, get bound in Bind and get unhooked in OnUnbind.
        /// </summary>
        private readonly bool _isCustomJobValuesAvailable;

        public JobDetailTableView(Context context)
            : base(context)
        {
            // Services come from the app container rather than the constructor arguments, and must
            // be resolved before any section is built because the checks below read them.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            _featureFlagService = AppContext.GetService<IFeatureFlagService>();
            _isCustomJobValuesAvailable = _featureAccessService.IsCustomJobValuesAvailable();

            {
                // Change notifications are held back while sections are assembled; the finally
                // block makes sure ResumeItemsChanged runs even if one of the Create methods
                // throws.
                this.SuspendItemsChanged();

                try
                {
                    // The order of additions is the display order: overview, optional timer
                    // section, the fixed detail sections, staff, optional tasks, and the activity
                    // log last.
                    Sections = new TableViewSectionCollection
                    {
                        CreateDetailOverviewSection()
                    };

                    // Either condition is enough to add the section. CreateTimerAndNewNoteSection
                    // returns null only when both are false, so this guard keeps a null section
                    // out of the collection.
                    if (_featureFlagService.IsMobileQuickNoteEnabled() || _featureAccessService.CanAccessTimesheets())
                    {
                        Sections.Add(CreateTimerAndNewNoteSection());
                    }

                    Sections.Add(new[]
                    {
                        CreateCustomerInfoSection(),
                        CreateJobAddressSection(),
                        CreateJobContactSection(),
                        CreateSiteContactSection(),
                        CreateMoreInfoSection(),
                    });

                    // Kept in a readonly field because Bind later sets its visibility and header.
                    _staffSection = CreateStaffSection();
                    Sections.Add(_staffSection);

                    // Tasks and the copy-from-estimate button are added as a pair; Bind repeats
                    // this same check before touching _tasksSection and
                    // _copyTasksFromEstimateButton, which stay null otherwise.
                    if (_featureAccessService.IsJobTasksAvailable())
                    {
                        Sections.Add(CreateTasksSection());
                        Sections.Add(CreateCopyTasksFromEstimateSection());
                    }

                    Sections.Add(CreateActivitySection());
                }
                finally
                {
                    this.ResumeItemsChanged();
                }
            }
        }

        /// <summary>
        /// Assigned by CreateCustomerInfoSection during construction; the private setter keeps
        /// outside code from swapping the picker while its handlers are attached.
        /// </summary>
        public ListSearchablePickListV2 Customer { get; private set; }
        public ListLabelledRichTextCompactEditor Description { get; private set; }

        /// <summary>
        /// Requires the constructor's rows to exist. Throws ArgumentNullException both for null and
        /// for any object that is not a JobDetailViewModel, since the as-cast gives null in either
        /// case. Most rows bind to _viewModel.Job; the pricing level and share button bind to the
        /// view model itself.
        /// </summary>
        public void Bind(object item)
        {
            _viewModel = item as JobDetailViewModel;
            if (_viewModel == null)
                throw new ArgumentNullException(nameof(item));

            // Paired with the unsubscribe in OnUnbind; the handler refreshes the timer buttons
            // after each save.
            _viewModel.Saved += ViewModelOnSaved;

            var context = AppContext.Current;

            // The left badge gets a fixed style and empty text here; its text is then supplied by
            // the JobNumber binding just below.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.MainTitle), _viewModel.Job, nameof(JobEntity.CustomerName));
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.RightBadgeProperties), _viewModel.Job,
                nameof(JobEntity.JobStatus), LegacyBindingMode.OneWay, new JobStatusToBadgePropertiesConverter());
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.LeftBadgeText), _viewModel.Job, nameof(JobEntity.JobNumber));
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.FirstRowOfDetails), _viewModel.Job, nameof(JobEntity.SiteAddress));
            // Each of the four action buttons has its disabled flag bound through an inverted
            // content converter on its source field: site address, customer email, primary phone
            // and primary mobile. The tap handlers stay attached regardless.
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.FirstButtonDisabled), _viewModel.Job, nameof(JobEntity.SiteAddress),
                LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () => _viewModel.GetDirectionsToJob();
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.SecondButtonDisabled), _viewModel.Job, nameof(JobEntity.CustomerEmail),
                LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => _viewModel.NewEmail();
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.ThirdButtonDisabled), _viewModel.Job,
                nameof(JobEntity.PrimaryPhoneNumber), LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => _viewModel.ShowCallingOptions();
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.FourthButtonDisabled), _viewModel.Job,
                nameof(JobEntity.PrimaryMobileNumber), LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FourthButtonTapped = () => _viewModel.ShowMessagingOptions();
            // The converter is built with Gone and Visible, so the overview row's visibility
            // follows IsNewJob.
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.Visibility),
                _viewModel.Job,
                nameof(JobEntity.IsNewJob),
                LegacyBindingMode.OneWay,
                new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible));

            // Timer buttons exist only when timesheets are accessible, so this check keeps
            // UpdateTimerButton away from null buttons.
            if (_featureAccessService.CanAccessTimesheets())
                UpdateTimerButton();


            // Job Status - legacy issue - setting selected value during databind invoked ItemSelected event
            _jobStatus.ItemsSource = _viewModel.JobStatuses;
            // ItemsSource is assigned before the selection binding is added, so the bound
            // JobStatus is applied to a picker that already holds the status list.
            _jobStatus.LegacyBindings.Add(nameof(ListPickList.SelectedItem), _viewModel.Job, nameof(JobEntity.JobStatus));
            _jobStatus.SetAutomationId("JobStatus");


            // Customer - legacy issue - setting selected value during databind invoked ItemSelected event
            Customer.LegacyBindings.Add(nameof(ListSearchablePickListV2.SelectedItem), _viewModel.Job, nameof(JobEntity.Customer));
            // CanUpdate drives both whether the picker can be used and whether its add-customer
            // button shows, so a job that cannot be updated also hides customer creation.
            Customer.LegacyBindings.Add(nameof(ListSearchablePickListV2.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            Customer.LegacyBindings.Add(nameof(ListSearchablePickListV2.IsAddButtonVisible), _viewModel.Job, nameof(JobEntity.CanUpdate));
            Customer.SetAutomationId("Customer");

            // Customer Ref
            _customerRef.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Job, nameof(JobEntity.CustomerRef));
            _customerRef.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            _customerRef.SetAutomationId("CustomerRef");

            // Description
            Description.LegacyBindings.Add(nameof(ListLabelledRichTextCompactEditor.Text), _viewModel.Job, nameof(JobEntity.FormattedDescription));
            // Tags this editor's text assistant requests as a job description.
            Description.TextAssistantEntityType = EntityType.Job;
            Description.TextAssistantTaskContext = TaskContext.Description;
            Description.LegacyBindings.Add(nameof(ListLabelledRichTextCompactEditor.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            // Text comes from FormattedDescription, but entry size is computed from the plain
            // Description, replacing the Small size set at construction once the binding applies.
            Description.LegacyBindings.Add(nameof(ListLabelledRichTextCompactEditor.EntrySize), _viewModel.Job,
                nameof(JobEntity.Description), LegacyBindingMode.OneWay,
                new StringHasContentToMultilineEntrySizeTypeConverter());
            Description.SetAutomationId("Description");

            // Job Address 
            _jobAddress.LegacyBindings.Add(nameof(ListLabelledTextView.Text), _viewModel.Job, nameof(JobEntity.SiteAddress));
            // Address editability uses CanUpdateAddress, a separate flag from the CanUpdate used
            // by the other fields.
            _jobAddress.LegacyBindings.Add(nameof(ListLabelledTextView.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdateAddress));
            // The label is driven by CustomerName through an inverted has-value converter that
            // carries AppStrings.SelectJobAddress as its string.
            _jobAddress.LegacyBindings.Add(nameof(ListLabelledTextView.LabelText), _viewModel.Job, nameof(JobEntity.CustomerName),
                                           LegacyBindingMode.OneWay,
                                           new InvertedHasValueToStringTypeConverter(AppStrings.SelectJobAddress));
            // A named handler rather than a lambda so OnUnbind can remove it.
            _jobAddress.Click += JobAddressOnClick;
            _jobAddress.SetAutomationId("JobAddress");

            // Guarded by the cached flag because the job type pickers and the custom information
            // row were created only when it was true.
            if (_isCustomJobValuesAvailable)
            {
                // Job Type
                _jobType.LegacyBindings.Add(nameof(ListPickList.SelectedItem), _viewModel.Job, nameof(JobEntity.JobType));
                _jobType.LegacyBindings.Add(nameof(ListPickList.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
                _jobType.SetAutomationId("JobType");

                // Custom Job Values
                _jobType2.LegacyBindings.Add(nameof(ListPickList.SelectedItem), _viewModel.Job, nameof(JobEntity.JobType2));
                _jobType2.LegacyBindings.Add(nameof(ListPickList.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
                _jobType2.SetAutomationId("JobType2");
                // Named handler so OnUnbind can detach it under the same flag.
                _customInformation.Click += CustomInformationOnClick;
                _customInformation.SetAutomationId("CustomInformation");
            }

            // Pricing Level
            _pricingLevel.LegacyBindings.Add(nameof(ListLabelledTextView.Text), _viewModel, $"{nameof(JobDetailViewModel.Job)}.{nameof(JobEntity.PriceGroup)}.{nameof(PriceGroupEntity.Description)}");
            _pricingLevel.LegacyBindings.Add(nameof(ListLabelledTextView.Enabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            _pricingLevel.SetAutomationId("PricingLevel");

            // Same check as in the constructor; _tasksSection and _copyTasksFromEstimateButton are
            // null when it is false.
            if (_featureAccessService.IsJobTasksAvailable())
            {
                // Tasks            
                _tasksSection.LegacyBindings.Add(nameof(TableViewListSection.IsAddButtonVisible), _viewModel.Job, nameof(JobEntity.CanUpdateTasks),
                    LegacyBindingMode.OneWay);
                // The add button and the no-items hint use the same flag in opposite directions:
                // when CanUpdateTasks is true the add button shows and the hint is hidden, and
                // when false the reverse.
                _tasksSection.LegacyBindings.Add(nameof(TableViewListSection.IsNoItemsHintVisible), _viewModel.Job, nameof(JobEntity.CanUpdateTasks),
                    LegacyBindingMode.OneWay, new InvertedBooleanConverter());
                _tasksSection.LegacyBindings.Add(nameof(TableViewListSection.ItemsSource), _viewModel.Job, nameof(JobEntity.JobTasks),
                    LegacyBindingMode.OneWay);
                // Users whose role cannot access estimates never see the copy button, whatever
                // CanUpdateTasks says; otherwise its visibility follows CanUpdateTasks.
                if (context.StaffMember.Role.CanAccessEstimates)
                {
                    _copyTasksFromEstimateButton.LegacyBindings.Add(nameof(ListButton.IsVisible),
                        _viewModel.Job, nameof(JobEntity.CanUpdateTasks), LegacyBindingMode.OneWay);
                    _copyTasksFromEstimateButton.SetAutomationId("CopyTasksFromEstimate");
                }
                else
                {
                    _copyTasksFromEstimateButton.IsVisible = false;
                }
            }

            // Contact

            // Contact Person
            _contactPerson.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Job, nameof(JobEntity.JobContact));
            _contactPerson.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            _contactPerson.SetAutomationId("ContactPerson");

            // Contact PhoneNumber
            _phoneNumber.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Job, nameof(JobEntity.JobContactPhoneNumber));
            _phoneNumber.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            // The delegate reads _viewModel at the moment it is invoked, so each phone field asks
            // whichever view model is currently bound for its template options.
            _phoneNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();
            _phoneNumber.SetAutomationId("PhoneNumber");

            // Contact MobileNumber
            _mobileNumber.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Job, nameof(JobEntity.JobContactMobileNumber));
            _mobileNumber.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            _mobileNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();
            _mobileNumber.SetAutomationId("MobileNumber");

            // Site Contact
            _occupantName.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Job, nameof(JobEntity.SiteContact));
            _occupantName.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            _occupantName.SetAutomationId("OccupantName");

            // Site Contact PhoneNumber
            _occupantPhoneNumber.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Job, nameof(JobEntity.SiteContactPhoneNumber));
            _occupantPhoneNumber.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            _occupantPhoneNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();
            _occupantPhoneNumber.SetAutomationId("OccupantPhoneNumber");

            // Site Contact MobileNumber
            _occupantMobileNumber.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Job, nameof(JobEntity.SiteContactMobileNumber));
            _occupantMobileNumber.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
            _occupantMobileNumber.GetTemplateOptions = () => _viewModel.GetTemplateOptions();
            _occupantMobileNumber.SetAutomationId("OccupantMobileNumber");

            // Staff
            _staffSection.IsVisible = true;
            _staffSection.IsHeaderVisible = true;
            BindStaff();

            // Activity Log
            _activityLog.IsVisible = _viewModel.Job.EntityState != EntityState.Added;

            // Raised once, after all bindings are in place, so the table is notified a single
            // time.
            NotifyItemsChanged();

            ScrollToTop();
        }

        /// <summary>
        /// The address selection is started without awaiting it, so the click handler returns at
        /// once.
        /// </summary>
        private void JobAddressOnClick(object sender, EventArgs e)
        {
            _viewModel.SelectJobAddressAsync();
        }

        /// <summary>
        /// Binds the staff row and the optional share button. Called only from Bind, after
        /// _viewModel is set.
        /// </summary>
        private void BindStaff()
        {
            _staff.LegacyBindings.Add(nameof(ListTextView.Text), _viewModel.Job, nameof(JobEntity.StaffCaption));

            // Staff - TextView instead of ListPickList because when it had legacy bindings it was getting clicked when selecting on to setting selected items.
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                _staff.LegacyBindings.Add(nameof(ListButton.IsEnabled), _viewModel.Job, nameof(JobEntity.CanUpdate));
                _staff.LegacyBindings.Add(nameof(ListTextView.RightItemAccessoryType), _viewModel.Job, nameof(JobEntity.CanUpdate),
                    LegacyBindingMode.OneWay, new BooleanToListItemAccessoryTypeConverter());
                _staff.SetAutomationId("Staff");
            }
            else
            {
                _staff.IsEnabled = false;
                _staff.RightItemAccessoryType = ListItemAccessoryType.Gone;
            }

            // The share button exists only when connection scheduling was available at
            // construction, hence the null-conditional calls; both bindings use the view model as
            // their source rather than Job.
            _shareJobDetail?.LegacyBindings.Add(nameof(ListButton.Text), _viewModel, nameof(JobDetailViewModel.ShareJobDetailButtonCaption));
            _shareJobDetail?.LegacyBindings.Add(nameof(ListButton.IsVisible), _viewModel, nameof(JobDetailViewModel.HasConnectionTypeJobStaffMembers));

            _shareJobDetail?.SetAutomationId("ShareJobDetail");
        }

        /// <summary>
        /// Reverses the subscriptions Bind made. The custom information handler is removed under
        /// the same cached flag that guarded its subscription, and base.OnUnbind runs last. Lambdas
        /// attached during construction are not removed here.
        /// </summary>
        protected override void OnUnbind()
        {
            _viewModel.Saved -= ViewModelOnSaved;

            if (_isCustomJobValuesAvailable)
                _customInformation.Click -= CustomInformationOnClick;

            _jobAddress.Click -= JobAddressOnClick;

            base.OnUnbind();
        }

        /// <summary>
        /// Builds the header row; each of its four buttons gets an active image, a disabled image
        /// and a title, and Bind later attaches their tap actions and disabled bindings.
        /// </summary>
        private TableViewSection CreateDetailOverviewSection()
        {
            var section = new TableViewSection(Context);

            _overviewControl = new DetailOverviewControl(Context);
            _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
            _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
            section.Add(_overviewControl);

            return section;
        }

        /// <summary>
        /// Chooses between two timer layouts. With quick notes on, it builds a start/resume button
        /// and a stop/pause pair when timesheets are allowed, plus a new-note button in every case.
        /// With quick notes off, it returns null unless timesheets are allowed, and otherwise two
        /// toggling buttons whose click handlers pick their action from view-model flags.
        /// </summary>
        private TableViewSection CreateTimerAndNewNoteSection()
        {
            if (_featureFlagService.IsMobileQuickNoteEnabled())
            {
                var timerAndNewNoteSection = new TableViewSection(Context);
                
                if (_featureAccessService.CanAccessTimesheets())
                {
                    _timerStartResumeButton = new(Context, SystemButtonType.Primary, TimerStartResumeButtonClick);
                    _timerStartResumeButton.SetAutomationId("TimerStartResumeButton");
                    
                    // Captions and actions of the pair are fixed here; UpdateTimerButton only
                    // shows or hides the pair.
                    _timerStopPauseButtons = new(Context,
                        SystemButtonType.Danger, AppStrings.StopTimer, () => _viewModel.StopTimer(),
                        SystemButtonType.Primary, AppStrings.PauseTimer, () => _viewModel.PauseTimer());
                    _timerStopPauseButtons.SetAutomationId("TimerStopPauseButtons");
                    
                    timerAndNewNoteSection.Add(_timerStartResumeButton);
                    timerAndNewNoteSection.Add(_timerStopPauseButtons);
                }
                
                // Added even when timesheets are not accessible, so this section always holds at
                // least the new-note button.
                var newNoteButton = new ListButton(Context, SystemButtonType.Success, AppStrings.NewNote,
                    () => _viewModel.AddQuickNoteCommand.Execute(null));
                newNoteButton.SetAutomationId("NewNoteButton");
                timerAndNewNoteSection.Add(newNoteButton);
                
                return timerAndNewNoteSection;
            }
            
            // Reached only with quick notes off.
            if (!_featureAccessService.CanAccessTimesheets())
                return null;
            
            // These buttons get no text or style here; UpdateTimerButton fills both in on Bind.
            _timerStartStopButton = new ListButton(Context);
            _timerStartStopButton.ButtonClick += TimerStartStopButtonClick;
            _timerStartStopButton.SetAutomationId("TimerStartStopButton");
            _timerPauseResumeButton = new ListButton(Context);
            _timerPauseResumeButton.ButtonClick += TimerPauseResumeButtonClick;
            _timerPauseResumeButton.SetAutomationId("TimerPauseResumeButton");
            return new TableViewSection(Context) { _timerStartStopButton, _timerPauseResumeButton };
        }

        /// <summary>
        /// Sets timer captions, styles and visibility from view-model flags. Each branch uses only
        /// the buttons of one layout, so the branch taken must match the layout
        /// CreateTimerAndNewNoteSection built. Example with quick notes off: if start is not
        /// visible but stop is, the first button becomes a Danger button reading StopTimer; if
        /// resume is visible, the second becomes a Success button reading ResumeTimer.
        /// </summary>
        private void UpdateTimerButton()
        {
            if (FeatureToggleHelper.IsMobileQuickNoteEnabled())
            {
                // Start is checked before resume, so when both flags are true the button reads
                // StartTimer.
                if (_viewModel.IsStartTimerButtonVisible)
                {
                    _timerStartResumeButton.Text = AppStrings.StartTimer;
                    _timerStartResumeButton.IsVisible = true;
                }
                else if (_viewModel.IsResumeTimerButtonVisible)
                {
                    _timerStartResumeButton.Text = AppStrings.ResumeTimer;
                    _timerStartResumeButton.IsVisible = true;
                }
                else
                {
                    _timerStartResumeButton.IsVisible = false;
                }
                
                // In this layout stop and pause appear or hide together, keyed on the stop flag
                // alone.
                _timerStopPauseButtons.IsVisible = _viewModel.IsStopTimerButtonVisible;
            }
            else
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

                // Pause is checked before resume, so when both flags are true the button reads
                // PauseTimer.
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
        }

        /// <summary>
        /// Creates the customer picker, job status picker, customer reference field and description
        /// editor, and stores them in the members Bind later binds.
        /// </summary>
        private TableViewSection CreateCustomerInfoSection()
        {
            // Customer Created in below object

            Customer = new ListSearchablePickListV2(Context, AppStrings.Customer);
            Customer.DisplayPath = nameof(CustomerEntity.CustomerName);
            Customer.Hint = AppStrings.Required;

            Customer.SearchHint = AppStrings.SearchForCustomer;
            Customer.NoItemsHint = AppStrings.CustomerNotFound;

            Customer.IsNoItemsHintVisible = true;
            Customer.IsMultiline = true;
            Customer.ListViewItemViewType = typeof(CustomerListItemView);

            // The search text and a callback are handed to the view model; results come back
            // through the picker's callback, not as a return value.
            Customer.Search += (s, e) =>
            {
                _viewModel.SearchForCustomer(e.SearchText, e.Callback);
            };

            // Each of the three add-customer paths first pops the picker with withCancel false,
            // then asks the view model to add a customer.
            Customer.AddButtonClick += (s, e) =>
            {
                Customer.PopFromWorkspace(withCancel: false);
                _viewModel.AddNewCustomer();
            };

            // ListSearchablePickListV2 Customer Search Not Found Updates
            Customer.AddButtonType = SystemButtonType.Primary;
            Customer.AddButtonText = AppStrings.CustomerSearchAddButton;
            Customer.IsNoneExistVisible = true;
            Customer.NoneExistTitle = AppStrings.CustomerSearchNoneExistTitle;
            Customer.NoneExistSubtext = AppStrings.CustomerSearchNoneExistSubtext;
            Customer.NoneExistAddButtonText = AppStrings.CustomerSearchNoneExistAddButton;
            Customer.NoneExistAddButtonTap += (s, e) =>
            {
                Customer.PopFromWorkspace(withCancel: false);
                _viewModel.AddNewCustomer();
            };
            Customer.IsButtonWithSearchTextVisible = true;
            Customer.ButtonWithSearchTextCaption = AppStrings.CustomerSearchAddButtonWithText;
            // Unlike the other two add paths, this one passes its event args on to AddNewCustomer.
            Customer.ButtonWithSearchTextClick += (s, e) =>
            {
                Customer.PopFromWorkspace(withCancel: false);
                _viewModel.AddNewCustomer(e);
            };

            _jobStatus = new ListPickList(Context, AppStrings.JobStatus);
            _jobStatus.DisplayPath = nameof(JobStatusEntity.Description);
            // Status cannot be cleared by the user, unlike the two job type pickers, which allow
            // unselecting.
            _jobStatus.AllowUnselect = false;

            _customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference);

            Description = new ListLabelledRichTextCompactEditor(Context, AppStrings.Description, AppStrings.Optional)
            {
                IsMultiline = true
            };
            Description.EntrySize = MultilineEntrySize.Small;
            Description.Orientation = Orientation.Vertical;

            // The description editor is added through GetView, while the other rows are added
            // directly.
            return new TableViewSection(Context)
            {
                Customer,
                _jobStatus,
                _customerRef,
                Description.GetView()
            };
        }

        private TableViewSection CreateJobAddressSection()
        {
            _jobAddress = new ListLabelledTextView(Context)
            {
                RightItemAccessoryType = ListItemAccessoryType.Arrow,
                IsMultiline = true,
                LabelTextColor = ColorHelper.PlaceholderTextColor
            };

            // The address row has no label of its own here; Bind drives its LabelText from
            // CustomerName.
            return new TableViewSection(Context, AppStrings.JobSiteAddress) { _jobAddress };
        }

        private TableViewSection CreateMoreInfoSection()
        {
            TableViewSection section = new TableViewSection(Context, AppStrings.MoreOptions);

            if (_isCustomJobValuesAvailable)
            {
                // Picker titles come from system options and the item lists from the active job
                // types, so both are read at construction, not on Bind.
                _jobType = new ListPickList(Context, AppContext.Current.SystemOptions.JobTypeDisplayName);
                _jobType.ItemsSource = MellatraDomainContext.Default.ActiveJobTypes;
                _jobType.DisplayPath = nameof(JobTypeEntity.Description);
                _jobType.AllowUnselect = true;
                section.Add(_jobType);

                _jobType2 = new ListPickList(Context, AppContext.Current.SystemOptions.JobType2DisplayName);
                _jobType2.ItemsSource = MellatraDomainContext.Default.ActiveJobType2s; 
                _jobType2.DisplayPath = nameof(JobType2Entity.Description);
                _jobType2.AllowUnselect = true;
                section.Add(_jobType2);

                _customInformation = new ListLabelledTextView(Context, AppStrings.CustomInformation)
                {
                    RightItemAccessoryType = ListItemAccessoryType.Arrow
                };
                section.Add(_customInformation);
            }
            _pricingLevel = new ListLabelledTextView(Context, AppStrings.PriceGroup)
            {
                RightItemAccessoryType = ListItemAccessoryType.Arrow,
                IsMultiline = true
            };
            // A lambda handler, so it stays attached through OnUnbind.
            _pricingLevel.Click += (object sender, EventArgs args) => _viewModel.SelectPricingLevel();
            section.Add(_pricingLevel);

            return section;
        }

        /// <summary>
        /// Each task row's view type is set through GetItemViewType, and item clicks and the add
        /// button route to the view model; items arrive through the JobTasks binding set in Bind.
        /// </summary>
        private TableViewSection CreateTasksSection()
        {
            _tasksSection = new TableViewListSection(Context, false);
            _tasksSection.HeaderText = AppStrings.JobTasks;
            _tasksSection.IsHeaderVisible = true;
            _tasksSection.NoItemsHint = AppStrings.NoJobTasks;
            _tasksSection.AddButtonText = AppStrings.AddNewJobTask;
            _tasksSection.GetItemViewType += TasksSectionOnGetItemViewType;
            _tasksSection.ItemClick += TasksSectionOnItemClick;
            _tasksSection.AddButtonClick += TasksSectionOnAddButtonClick;
            _tasksSection.AddButtonAutomationId = "PrimaryButton";
            return _tasksSection;
        }

        /// <summary>
        /// The copy button sits in its own headerless section; Bind sets its visibility from the
        /// user's role and CanUpdateTasks.
        /// </summary>
        private TableViewSection CreateCopyTasksFromEstimateSection()
        {
            _copyTasksFromEstimateSection = new TableViewSection(Context);
            _copyTasksFromEstimateSection.IsHeaderVisible = false;
            _copyTasksFromEstimateButton = new ListButton(Context, SystemButtonType.Default,
                text: AppStrings.CopyJobTasksFromEstimate, click: () => _viewModel.SelectEstimateAndCopyToTasks());
            _copyTasksFromEstimateSection.Add(_copyTasksFromEstimateButton);
            return _copyTasksFromEstimateSection;
        }

        private TableViewSection CreateJobContactSection()
        {
            _contactPerson = new ListLabelledEditText(Context, AppStrings.JobContact);
            _phoneNumber = new ListPhoneNumberEditText(Context, AppStrings.JobContactPhoneNumber);
            _mobileNumber = new ListPhoneNumberEditText(Context, AppStrings.JobContactMobileNumber);

            return new TableViewSection(Context, AppStrings.JobContact) { _contactPerson, _phoneNumber, _mobileNumber };
        }

        private TableViewSection CreateSiteContactSection()
        {
            _occupantName = new ListLabelledEditText(Context, AppStrings.SiteContact);
            _occupantPhoneNumber = new ListPhoneNumberEditText(Context, AppStrings.SiteContactPhoneNumber);
            _occupantMobileNumber = new ListPhoneNumberEditText(Context, AppStrings.SiteContactMobileNumber);

            return new TableViewSection(Context, AppStrings.SiteContact) { _occupantName, _occupantPhoneNumber, _occupantMobileNumber };
        }

        /// <summary>
        /// The title comes from JobHelper. The share button is added below the staff row only when
        /// connection scheduling is available, leaving _shareJobDetail null otherwise.
        /// </summary>
        private TableViewSection CreateStaffSection()
        {
            _staff = new ListTextView(Context);
            _staff.ItemClick += StaffOnItemClick;

            var section = new TableViewSection(Context, JobHelper.GetStaffMemberPickerTitle()) { _staff };

            if (_featureAccessService.IsConnectionSchedulingAvailable())
            {
                _shareJobDetail = new ListButton(Context, SystemButtonType.Default, async () => await _viewModel?.ShareJobDetails())
                {
                    MaxLines = 1,
                    Ellipsize = TextUtils.TruncateAt.End
                };

                section.Add(_shareJobDetail);
            }

            return section;
        }

        private TableViewSection CreateActivitySection()
        {
            // Kept in a field so Bind can hide the section for jobs in the Added state.
            _activityLog = new TableViewSection(Context, AppStrings.ActivityLogTitle)
            {
                new ListButton(Context, SystemButtonType.Default, AppStrings.ViewLogMessage,
                                        () => _viewModel.ViewActivityLog()).SetAutomationIdForView("ActivityLog")
            };

            return _activityLog;
        }

        /// <summary>
        /// Within this class, timer buttons are refreshed only here and in Bind, so a timer change
        /// shows once the view model raises Saved.
        /// </summary>
        private void ViewModelOnSaved(object sender, EventArgs e)
        {
            if (_featureAccessService.CanAccessTimesheets())
                UpdateTimerButton();
        }

        private void CustomInformationOnClick(object sender, EventArgs e)
        {
            _viewModel.EditCustomInformation();
        }

        /// <summary>
        /// The action follows the same flag UpdateTimerButton used for the caption, so a button
        /// reading PauseTimer pauses and otherwise it resumes.
        /// </summary>
        private void TimerPauseResumeButtonClick(object sender, EventArgs e)
        {
            if (_viewModel.IsPauseTimerButtonVisible)
                _viewModel.PauseTimer();
            else
                _viewModel.ResumeTimer();
        }

        /// <summary>
        /// Mirrors UpdateTimerButton: a button reading StartTimer starts, and otherwise it stops.
        /// </summary>
        private void TimerStartStopButtonClick(object sender, EventArgs e)
        {
            if (_viewModel.IsStartTimerButtonVisible)
                _viewModel.StartTimer();
            else
                _viewModel.StopTimer();
        }

        /// <summary>
        /// Quick-note layout: starts when the start flag is set, otherwise resumes.
        /// </summary>
        private void TimerStartResumeButtonClick()
        {
            if (_viewModel.IsStartTimerButtonVisible)
                _viewModel.StartTimer();
            else
                _viewModel.ResumeTimer();
        }

        private async Task<IEnumerable> SiteSearchAsync(string searchText)
        {
            return await _viewModel.SearchForAddressAsync(searchText);
        }

        private void CustomerAddButtonClick(object sender, EventArgs e)
        {
            Customer.PopFromWorkspace(withCancel: false);
            _viewModel.AddNewCustomer();
        }
        private void CustomerOnSearch(object sender, SearchItemsEventArgs e)
        {
            _viewModel.SearchForCustomer(e.SearchText, e.Callback);
        }

        private void TasksSectionOnAddButtonClick(object sender, EventArgs e)
        {
            _viewModel.AddNewJobTask();
        }

        private void TasksSectionOnItemClick(object sender, ListItemClickEventArgs e)
        {
            // The cast assumes each item in the tasks list is a JobTaskEntity; any other type
            // throws InvalidCastException.
            var jobTask = (JobTaskEntity)e.Item;
            _viewModel.EditJobTask(jobTask);
        }

        private void TasksSectionOnGetItemViewType(object sender, GetListItemTypeEventArgs e)
        {
            // Every task row uses the same view type.
            e.ViewType = typeof(JobTaskListItemView);
        }

        private void StaffOnItemClick(object sender, EventArgs e)
        {
            _viewModel.SelectStaff();
        }
    }
}
