/*
 * Drives the modal editor for one appointment: it creates or takes a schedule item, tracks the
 * staff members and connections chosen for it, and reports the outcome through a callback. Edit,
 * EditAsync and the AddNew variants set ScheduleItem and the callback, seed the selection list
 * from the item's staff member, and present the view. Save then validates and turns the selection
 * into one item per selected person, reusing the original item where it can and cloning it for the
 * rest. Delete, Cancel, dismissal and the accept or decline requests each end by dismissing the
 * view and invoking the same callback with a SchedulerChanges and an EditAction. A handler on the
 * item's PropertyChanged keeps the selection list and captions in step with its StaffMember.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Notes.Interfaces;
using JalneTia.Common;
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.Application.Email.Interfaces;
using JalneTia.Common.Application.Email.Models;
using JalneTia.Common.Services.Jobs;

namespace JalneTia
{
    /// <summary>
    /// Save runs this validator through Validator.Validate(this); it only requires that at least
    /// one staff member or connection is selected.
    /// </summary>
    [CustomValidator(typeof(ScheduleItemDetailViewModelValidator), "Validate")]
    public class ScheduleItemDetailViewModel : ViewModel
    {
        public const int CountOfAvatarToDisplay = 3;
        
        private readonly IEmailService _emailService;
        private readonly IFeatureAccessService _featureAccessService;
        
        /// <summary>
        /// Used only by AddNewJobTask to create a task for the item's job.
        /// </summary>
        private readonly IJobTaskService _jobTaskService;

        /// <summary>
        /// May be null; AddNewJob appends a newly created job to it only when it was supplied.
        /// </summary>
        private FastObservableCollection<JobEntity> _jobList;
        private JobEntity _job;
        /// <summary>
        /// Receives the outcome of the edit. Edit and AddNew store the caller's delegate, while
        /// EditAsync stores one that completes its task. Save, Delete, Cancel and the other exit
        /// paths all invoke it, so one of the editing entry points has to run first.
        /// </summary>
        private Action<SchedulerChanges, EditAction> _callback;

        /// <summary>
        /// Raised by Save after every view-model validation with the current ValidationErrors,
        /// including when validation passes.
        /// </summary>
        public EventHandler<ICollection<ValidationResult>> OnValidationStaffMemberErrors;
        /// <summary>
        /// The people chosen for this appointment. It holds more than one entry only after a
        /// multi-selection, and Save creates one schedule item per entry.
        /// </summary>
        private List<StaffMemberEntity> _staffMemberEntities;
        private string _staffMembersCaption;
        private string _multiAppointmentCaption;

        public List<StaffMemberEntity> StaffMemberEntities
        {
            get => _staffMemberEntities;
            set
            {
                // StaffConnectionLabel depends on this list but is not a settable property, so its
                // change is raised by hand.
                SetProperty(ref _staffMemberEntities, value);
                RaisePropertyChanged(nameof(StaffConnectionLabel));
            }
        }

        public string StaffMembersCaption
        {
            get => _staffMembersCaption; 
            set => SetProperty(ref _staffMembersCaption, value);
        }

        public string MultiAppointmentCaption
        {
            get => _multiAppointmentCaption;
            set => SetProperty(ref _multiAppointmentCaption, value);
        }
        
        /// <summary>
        /// Connections created from the selection screen during this edit. Save drops and reverts
        /// the ones no longer selected, Delete reverts all of them, and Cancel and dismissal pass
        /// them on in SchedulerChanges.
        /// </summary>
        private readonly List<StaffMemberEntity> _newConnections = new List<StaffMemberEntity>();

        /// <summary>
        /// Each assignment moves the StaffMember listener from the old item to the new one, so a
        /// replaced item no longer updates this view model. The value must not be null, because the
        /// handler is attached to it unconditionally.
        /// </summary>
        public ScheduleItemEntity ScheduleItem
        {
            get => _scheduleItem;
            private set
            {
                if (_scheduleItem != null)
                {
                    _scheduleItem.PropertyChanged -= RaiseStaffMemberChangedIfNeeded;
                }

                SetProperty(ref _scheduleItem, value);
                _scheduleItem.PropertyChanged += RaiseStaffMemberChangedIfNeeded;
            }
        }

        public bool JobIsEnabled => !AppContext.Current.CompanyInfo.IsFreemium();
        public string JobHintText => AppContext.Current.CompanyInfo.IsFreemium() ? AppStrings.StartATrialToUnlock : AppStrings.Optional;

        /// <summary>
        /// Chooses the heading for the people field from the kinds of people selected. Once
        /// connection scheduling is available it reads _staffMemberEntities directly, so the list
        /// must have been set by an editing entry point. Examples: an empty list gives
        /// StaffAndConnections, and one connection gives Connection. Two regular staff give Staff.
        /// One staff member plus one connection fails both All checks and also gives
        /// StaffAndConnections.
        /// </summary>
        public string StaffConnectionLabel
        {
            get
            {
                if (!_featureAccessService.IsConnectionSchedulingAvailable())
                {
                    return AppStrings.Staff;
                }

                if (_staffMemberEntities.Count == 0)
                {
                    return AppStrings.StaffAndConnections;
                }

                if (_staffMemberEntities.Count == 1 && !_staffMemberEntities.First().IsRegularStaffMember)
                {
                    return AppStrings.Connection;
                }

                if (_staffMemberEntities.All(s => s.IsRegularStaffMember))
                {
                    return AppStrings.Staff;
                }
                if (_staffMemberEntities.All(s => !s.IsRegularStaffMember))
                {
                    return AppStrings.Connections;
                }
                
                return AppStrings.StaffAndConnections;
            }
        }

        /// <summary>
        /// Keeps the selection in step when the item's StaffMember is set elsewhere. A newly
        /// assigned person is added to the list if missing, and the caption and label are
        /// refreshed. A null staff member only refreshes the texts.
        /// </summary>
        private void RaiseStaffMemberChangedIfNeeded(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScheduleItemEntity.StaffMember))
            {
                var staffMember = _scheduleItem.StaffMember;
                if (staffMember != null && !StaffMemberEntities.Contains(staffMember))
                {
                    StaffMemberEntities.Add(staffMember);
                }
                StaffMembersCaption = GetStaffMembersCaption();
                RaisePropertyChanged(nameof(StaffConnectionLabel));
            }
        }
            
        private ScheduleItemEntity _scheduleItem;
        private ICommand _addQuickNoteCommand;

        public ICommand AddQuickNoteCommand => _addQuickNoteCommand ?? 
            (_addQuickNoteCommand = new AsyncRelayCommand(AddQuickNoteAsync));

        /// <summary>
        /// Uses all active staff members to decide whether the company is a sole trader, while
        /// CreateScheduleItem consults base.IsSoleTrader instead.
        /// </summary>
        public override bool IsSoleTrader => AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.IsSoleTrader(MellatraDomainContext.Default.AllActiveStaffMembers);

        /// <summary>
        /// Editing requires both dispatch rights for the current user and ownership of the item.
        /// </summary>
        public bool CanEdit => AppContext.Current.StaffMember.Role.CanDispatchJobs && ScheduleItem.IsOwner;
        
        public ScheduleItemDetailViewModel(JobEntity job, FastObservableCollection<JobEntity> jobList)
        {
            _emailService = AppContext.GetService<IEmailService>();
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            _jobTaskService = AppContext.GetService<IJobTaskService>();
            _job = job;
            _jobList = jobList;
        }

        /// <summary>
        /// Setting ScheduleItem before the list matters, because that setter attaches the
        /// StaffMember listener. The list is replaced rather than cleared, so a previous edit's
        /// selection never leaks into this one. StaffMembersCaption is only recomputed when the
        /// item has a staff member.
        /// </summary>
        public void Edit(ScheduleItemEntity scheduleItem, Action<SchedulerChanges, EditAction> callback)
        {
            ScheduleItem = scheduleItem;
            _callback = callback;
            StaffMemberEntities = new List<StaffMemberEntity>();
            if (scheduleItem.StaffMember != null)
            {
                StaffMemberEntities.Add(scheduleItem.StaffMember);
                StaffMembersCaption = GetStaffMembersCaption();
            }
            PresentModalView(TransitionAnimation.Slide);
        }

        public void AddNew(ScheduleItemEntity scheduleItem, Action<SchedulerChanges, EditAction> callback)
        {
            Edit(scheduleItem, callback);
        }

        /// <summary>
        /// The selected date serves as both start and end date, and CreateScheduleItem fills in
        /// default start and end times.
        /// </summary>
        public async Task<(SchedulerChanges schedulerChanges, EditAction editAction)> AddNewAsync(DateTime selectedDate, StaffMemberEntity staffMember)
        {
            return await DoAddNewAsync(selectedDate, null, selectedDate, null, staffMember);
        }
        
        private async Task<(SchedulerChanges schedulerChanges, EditAction editAction)> DoAddNewAsync(DateTime? startDate, DateTime? startTime, DateTime? endDate, DateTime? endTime, StaffMemberEntity staffMember)
        {
            var scheduleItem = CreateScheduleItem(startDate, startTime, endDate, endTime, staffMember);

            return await EditAsync(scheduleItem);
        }

        /// <summary>
        /// Turns the callback-based flow into an awaitable one: the stored callback completes the
        /// TaskCompletionSource. The task finishes only when some path invokes the callback.
        /// TrySetResult lets later invocations pass harmlessly, and those can happen because more
        /// than one exit path calls the callback.
        /// </summary>
        public async Task<(SchedulerChanges schedulerChanges, EditAction editAction)> EditAsync(ScheduleItemEntity scheduleItem)
        {
            var tcs = new TaskCompletionSource<(SchedulerChanges schedulerChanges, EditAction editAction)>();
            ScheduleItem = scheduleItem;
            _callback = (SchedulerChanges schedulerChanges, EditAction action) => tcs.TrySetResult((schedulerChanges, action));
            StaffMemberEntities = new List<StaffMemberEntity>();
            if (scheduleItem.StaffMember != null)
            {
                StaffMemberEntities.Add(scheduleItem.StaffMember);
                StaffMembersCaption = GetStaffMembersCaption();
            }
            PresentModalView(TransitionAnimation.Slide);
            return await tcs.Task;
        }

        /// <summary>
        /// The start and end instants are passed as both the date and the time, so the item takes
        /// its dates from these values too.
        /// </summary>
        public ScheduleItemEntity AddNew(DateTime startTime, DateTime endTime, StaffMemberEntity staffMember, Action<SchedulerChanges, EditAction> callback)
        {
            return AddNew(startTime, startTime, endTime, endTime, staffMember, callback);
        }

        private ScheduleItemEntity AddNew(DateTime? startDate, DateTime? startTime, DateTime? endDate, DateTime? endTime, StaffMemberEntity staffMember, Action<SchedulerChanges, EditAction> callback)
        {
            var scheduleItem = CreateScheduleItem(startDate, startTime, endDate, endTime, staffMember);

            Edit(scheduleItem, callback);
            return scheduleItem;
        }

        /// <summary>
        /// Only the date is given; CreateScheduleItem fills in the working-day start time and a
        /// one-hour duration, and leaves the staff member empty unless the company is a sole
        /// trader.
        /// </summary>
        public ScheduleItemEntity CreateDefaultScheduleItem()
        {
            var startDate = DateTime.Now;
            return CreateScheduleItem(startDate, null, startDate, null, null);
        }

        /// <summary>
        /// Missing values fall back in order, each based on the ones before it. Example: with only
        /// a start date and a working-day start of 8, the end date becomes the start date. The
        /// start time becomes 08:00 on that date, and the end time becomes 09:00. The item is added
        /// to the domain context before Job and StaffMember are assigned. ScheduleItem is not yet
        /// set to this item, so assigning StaffMember here does not reach the listener.
        /// </summary>
        private ScheduleItemEntity CreateScheduleItem(DateTime? startDate, DateTime? startTime, DateTime? endDate, DateTime? endTime, StaffMemberEntity staffMember)
        {
            var appContext = AppContext.Current;
            var currentStaffMember = appContext.StaffMember;

            startDate ??= appContext.GetToday();
            endDate ??= startDate.Value;
            startTime ??= startDate.Value.Date.AddHours(appContext.SystemOptions.WorkingDayStart); 
            endTime ??= startTime.Value.AddHours(1);

            // Reminder SMS defaults to on for both customer and site only when the feature is
            // enabled and the system default is also on.
            var sendSmsDefault = _featureAccessService.IsSmsAppointmentRemindersEnabled() && appContext.SystemOptions.SMSRemindersDefault;
            var scheduleItem = new ScheduleItemEntity
            {
                Id = Guid.NewGuid(),
                CreatedOn = appContext.GetNow(),
                CreatedBy = currentStaffMember.FullName,
                NullableStartDate = startDate,
                NullableStartTime = startTime,
                NullableEndDate = endDate,
                NullableEndTime = endTime,
                OptionalMessage = currentStaffMember.AppointmentReminderTexts.FirstOrDefault()?.LastCreatedText,
                CustomerSMSEnabled = sendSmsDefault,
                SiteSMSEnabled = sendSmsDefault,
                CustomerEmailNotified = AppContext.Current.SystemOptions.ScheduleItemEmailConfirmationDefault
            };
            MellatraDomainContext.Default.ScheduleItems.Add(scheduleItem);

            scheduleItem.Job = _job;
            scheduleItem.StaffMember = staffMember ?? (base.IsSoleTrader ? currentStaffMember : null);
            return scheduleItem;
        }

        /// <summary>
        /// Builds the extra items that Save creates for the second and later selected people. The
        /// clone gets a fresh Id and is registered in the context, and its email and SMS
        /// notifications are switched off. Regular staff get an Accepted item with the connection
        /// links cleared. Everyone else gets an Unconfirmed item, and a connection also gets its
        /// company as ConnectedCompanyId. A person who is neither regular staff nor a connection
        /// keeps the connected ids copied from the original.
        /// </summary>
        private ScheduleItemEntity CopyScheduleForStaff(StaffMemberEntity staffMemberEntity)
        {
            var copiedScheduleItem = ScheduleItem.Clone();
            copiedScheduleItem.Id = Guid.NewGuid();
            MellatraDomainContext.Default.ScheduleItems.Add(copiedScheduleItem);
            copiedScheduleItem.CustomerEmailNotified = false;
            copiedScheduleItem.SiteEmailNotified = false;
            copiedScheduleItem.CustomerSMSEnabled = false;
            copiedScheduleItem.SiteSMSEnabled = false;
            copiedScheduleItem.StaffMember = staffMemberEntity;
            if (staffMemberEntity.IsRegularStaffMember)
            {
                copiedScheduleItem.Status = ScheduleItemStatus.Accepted;
                copiedScheduleItem.ConnectedCompanyId = null;
                copiedScheduleItem.ConnectedScheduleItemId = null;
            }
            else
            {
                copiedScheduleItem.Status = ScheduleItemStatus.Unconfirmed;
            }

            if (staffMemberEntity.IsConnection)
            {
                copiedScheduleItem.ConnectedCompanyId = staffMemberEntity.CompanyId;
            }

            return copiedScheduleItem;
        }

        /// <summary>
        /// Returns false and leaves the view open when validation fails; otherwise it dismisses the
        /// view, invokes the callback and returns true. Full processing happens only for an
        /// attached item that changed, lost its staff member from the selection, or has several
        /// people selected. Everything else is reported as Cancel with the original item.
        /// </summary>
        public bool Save()
        {
            var schedulerChanges = new SchedulerChanges();
            var editAction = EditAction.Save;

            if (ScheduleItem.EntityState != EntityState.Detached &&
                (ScheduleItem.IsDirty || !StaffMemberEntities.Contains(ScheduleItem.StaffMember) || StaffMemberEntities.Count > 1))
            {
                var isValid = Validator.Validate(this);
                OnValidationStaffMemberErrors?.Invoke(this, ValidationErrors);

                if (!isValid)
                {
                    return false;
                }

                // The original item stays with its current person when that person is still
                // selected, so it is validated first and becomes the first entry in the changes.
                if (StaffMemberEntities.Contains(ScheduleItem.StaffMember))
                {
                    schedulerChanges.ScheduleItems.Add(ScheduleItem);
                    if (ValidateSingleScheduleItem(ScheduleItem))
                    {
                        return false;
                    }
                }

                var originalStaffMember = ScheduleItem.StaffMember;
                var originalConnectedCompanyId = ScheduleItem.ConnectedCompanyId;
                var copiedScheduleItems = new List<ScheduleItemEntity>();

                // ToList evaluates the filter before the loop reassigns ScheduleItem.StaffMember,
                // so the comparison uses the original staff member. Example: with [A, B, C]
                // selected and the item on A, the loop copies the item for B and C. If the item
                // was on D, which is not selected, the original moves to A and B and C get copies.
                // With a null staff member, nobody is filtered out.
                foreach (var staffMember in StaffMemberEntities.Where(s => s.Id != ScheduleItem.StaffMember?.Id).ToList())
                {
                    ScheduleItemEntity scheduleItem = null;
                    // An empty change set means the original item was not kept for its own person,
                    // so it is reused for the first remaining person instead of being cloned.
                    if (!schedulerChanges.ScheduleItems.Any())
                    {
                        scheduleItem = ScheduleItem;
                        // This assignment fires RaiseStaffMemberChangedIfNeeded. The person is
                        // already in the list, so only the caption and label refresh.
                        scheduleItem.StaffMember = staffMember;

                        if (staffMember.IsConnection)
                        {
                            scheduleItem.ConnectedCompanyId = staffMember.CompanyId;
                        }
                    }
                    else
                    {
                        scheduleItem = CopyScheduleForStaff(staffMember);
                        copiedScheduleItems.Add(scheduleItem);
                    }

                    schedulerChanges.ScheduleItems.Add(scheduleItem);
                    // ValidateSingleScheduleItem returns true on failure, so a true result aborts
                    // the save. Copies made so far are reverted, the original item gets back its
                    // staff member, and the callback is never invoked.
                    if (ValidateSingleScheduleItem(scheduleItem))
                    {
                        MellatraDomainContext.Default.RevertEntities(copiedScheduleItems);
                        // The listener is detached while the original staff member is restored, so
                        // restoring a person the user deselected does not add them back to the
                        // selection list.
                        _scheduleItem.PropertyChanged -= RaiseStaffMemberChangedIfNeeded;
                        ScheduleItem.StaffMember = originalStaffMember;
                        ScheduleItem.ConnectedCompanyId = originalConnectedCompanyId;
                        _scheduleItem.PropertyChanged += RaiseStaffMemberChangedIfNeeded;
                        return false;

                    }
                }
               
            }
            else
            {
                schedulerChanges.ScheduleItems.Add(ScheduleItem);
                editAction = EditAction.Cancel;
            }
            
            // Only newly added items have their SMS flags checked against valid numbers; copies
            // already have SMS switched off in CopyScheduleForStaff.
            if (ScheduleItem.EntityState == EntityState.Added)
            {
                if (!ScheduleItem.HasValidCustomerNumber)
                {
                    ScheduleItem.CustomerSMSEnabled = false;
                }

                if (!ScheduleItem.HasValidSiteNumber)
                {
                    ScheduleItem.SiteSMSEnabled = false;
                }
            }

            // Saving an item with an email selected remembers its message on the current user's
            // reminder text, creating that record on first use, so the next new item starts with
            // the same text.
            if (ScheduleItem.HasSelectedEmailToSend && editAction == EditAction.Save)
            {
                var appointmentReminderText = AppContext.Current.StaffMember.AppointmentReminderTexts.FirstOrDefault();
                if (appointmentReminderText == null)
                {
                    appointmentReminderText = new AppointmentReminderTextEntity
                    {
                        Id = Guid.NewGuid()
                    };
                    MellatraDomainContext.Default.AppointmentReminderTexts.Add(appointmentReminderText);
                    appointmentReminderText.StaffMember = AppContext.Current.StaffMember;
                }

                appointmentReminderText.LastCreatedText = ScheduleItem.OptionalMessage;
                if (!schedulerChanges.AppointmentReminderTexts.Contains(appointmentReminderText))
                {
                    schedulerChanges.AppointmentReminderTexts.Add(appointmentReminderText);
                }
            }

            // Must run before the connections are copied into the changes, so connections the user
            // added and later deselected are reverted instead of reported.
            RemoveUnusedNewConnections();
            schedulerChanges.NewConnections.AddRange(_newConnections);
            DismissModalView(TransitionAnimation.Slide);
            _callback(schedulerChanges, editAction);
            return true;
        }

        /// <summary>
        /// Drops connections from _newConnections that are no longer in the selection, then reverts
        /// those entities in the domain context.
        /// </summary>
        private void RemoveUnusedNewConnections()
        {
            List<StaffMemberEntity> unusedNewConnections = _newConnections.Except(StaffMemberEntities).ToList();
            foreach (var staffMemberEntity in unusedNewConnections)
            {
                _newConnections.Remove(staffMemberEntity);
            }

            MellatraDomainContext.Default.RevertEntities(unusedNewConnections);
        }

        /// <summary>
        /// Returns true when the item fails validation, which is the failure case the callers test
        /// for. An unchanged item is never validated and always passes.
        /// </summary>
        private bool ValidateSingleScheduleItem(ScheduleItemEntity scheduleItem)
        {
            return scheduleItem.IsDirty && !Validator.Validate(scheduleItem);
        }

        /// <summary>
        /// Confirmation comes first. A cancelled item the user does not own is hidden and saved
        /// rather than deleted. An item that was never attached becomes Cancel whatever came
        /// before, and all connections created during this edit are reverted.
        /// </summary>
        public async void Delete()
        {
            if (!await ConfirmAsync(AppStrings.ConfirmDeleteScheduleItem, MessageBoxButtons.YesNo))
            {
                return;
            }
            var action = EditAction.Delete;
            if (ScheduleItem.Status == ScheduleItemStatus.Cancelled && !ScheduleItem.IsOwner)
            {
                ScheduleItem.Visible = false;
                action = EditAction.Save;
            }
            MellatraDomainContext.Default.RevertEntities(_newConnections);
            _newConnections.Clear();
            if (ScheduleItem.EntityState == EntityState.Detached)
            {
                action = EditAction.Cancel;
            }
            DismissModalView(TransitionAnimation.Slide);
            _callback(new SchedulerChanges(ScheduleItem), action);
        }

        public async void Cancel()
        {
            // The && chain only awaits the prompt when the item belongs to someone else, is still
            // unconfirmed and is assigned to the current user. Declining the prompt leaves the
            // view open.
            if (!ScheduleItem.IsOwner && 
                ScheduleItem.Status == ScheduleItemStatus.Unconfirmed && 
                ScheduleItem.StaffMember == AppContext.Current.StaffMember &&
                !await ConfirmAsync(AppStrings.CloseAppointmentTitle, AppStrings.CloseUnconfirmedAppointmentPrompt, MessageBoxButtons.YesNo))
            {
                return;
            }
            
            DismissModalView(TransitionAnimation.Slide);
            _callback(new SchedulerChanges(ScheduleItem, _newConnections), EditAction.Cancel);
        }

        public async Task<IEnumerable> SearchForJob(string searchText)
        {
           
            return await SearchRequests.SearchForJob(searchText);
        }

        /// <summary>
        /// The quick-setup screen's result is attached to this item and appended to the job list
        /// when one was supplied.
        /// </summary>
        public void AddNewJob()
        {
            if(AlertIfCurrentCompanySubscriptionOverdue())
                return;

            var jobQuickSetupViewModel = new JobQuickSetupViewModel(CurrentWorkspace);
            jobQuickSetupViewModel.AddNew(newJob =>
            {
                ScheduleItem.Job = newJob;
                _jobList?.Add(newJob);
            });
        }

        /// <summary>
        /// Saving first also dismisses this view and invokes the callback, so the job screen opens
        /// only after the appointment is stored. A failed save leaves the user here.
        /// </summary>
        public void EditJob()
        {
            if (!Save()) return;

            var jobs = new FastObservableCollection<JobEntity>();
            var viewModel = new JobDetailViewModel(((IWorkspaceContainer)AppContext.Current.MainViewModel.View).Workspace, jobs, null);
            viewModel.Edit(ScheduleItem.Job);
        }

        /// <summary>
        /// A request from this view model is allowed to proceed. Any other request is handled here
        /// instead: a changed item goes through Save, whose failure keeps the view open, and an
        /// unchanged one is closed as Cancel. In both of those cases false is returned.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
            {
                return true;
            }

            if (ScheduleItem.IsDirty)
            {
                Save();
            }
            else
            {
                DismissModalView(TransitionAnimation.Slide);
                _callback(new SchedulerChanges(ScheduleItem, _newConnections), EditAction.Cancel);
            }

            return false;
        }

        /// <summary>
        /// With connection scheduling, all active staff are offered sorted by name, and the result
        /// also carries newly created connections. Without it, only active staff are offered
        /// through a callback that reports no new connections.
        /// </summary>
        public async void SelectStaff()
        {
            var viewModel = new SelectStaffAndConnectionsViewModel(CurrentWorkspace)
            {
                OriginScreenName = ScreenName, 
                AllowAddConnection = true, 
                AddConnectionInfoText = AppStrings.NewAppointmentConnectionInfoText
            };
            if (_featureAccessService.IsConnectionSchedulingAvailable())
            {
                var (staffMembers, connections) = await viewModel.BeginSelectItemsAsync(() => MellatraDomainContext.Default.AllActiveStaffMembers.OrderBy(a => a.FullName),
                    StaffMemberEntities,
                    AppStrings.StaffAndConnections,
                    "FullName");

                SelectStaffCompleted(staffMembers, connections);
            }
            else
            {
                viewModel.BeginSelectItems(() => MellatraDomainContext.Default.ActiveStaffMembers,
                    StaffMemberEntities,
                    AppStrings.Staff,
                    "FullName",
                    SelectStaffCompleted);
            }
        }

        private void SelectStaffCompleted(IEnumerable<StaffMemberEntity> staffMembers)
        {
            SelectStaffCompleted(staffMembers, Enumerable.Empty<StaffMemberEntity>());
        }

        /// <summary>
        /// Replaces the selection, appends the newly created connections to _newConnections and
        /// refreshes both captions.
        /// </summary>
        private void SelectStaffCompleted(IEnumerable<StaffMemberEntity> staffMembers, IEnumerable<StaffMemberEntity> newConnections)
        {
            StaffMemberEntities = staffMembers.ToList();
            _newConnections.AddRange(newConnections);
            StaffMembersCaption = GetStaffMembersCaption();
            MultiAppointmentCaption = GetMultiAppointmentCaption();
        }

        /// <summary>
        /// Example: no one gives an empty string and one person gives their full name. Two or three
        /// people also give an empty string, while five give "+2 more", because
        /// CountOfAvatarToDisplay is 3.
        /// </summary>
        private string GetStaffMembersCaption()
        {
            if (!StaffMemberEntities.Any())
            {
                return string.Empty;
            }

            if (StaffMemberEntities.Count() == 1)
            {
                return StaffMemberEntities.First().FullName;
            }
            
            var moreText = string.Empty;

            if (StaffMemberEntities.Count() > CountOfAvatarToDisplay)
            {
                moreText = $@"+{StaffMemberEntities.Count() - CountOfAvatarToDisplay} more";
            }

            return moreText;
        }

        /// <summary>
        /// Only a selection of two or more produces text, formatted with the number of appointments
        /// that Save will create.
        /// </summary>
        private string GetMultiAppointmentCaption()
        {
            if (!StaffMemberEntities.Any() || StaffMemberEntities.Count == 1)
            {
                return string.Empty;
            }
            
            return string.Format(_featureAccessService.IsConnectionSchedulingAvailable() ? AppStrings.StaffAndConnectionAppointmentsToCreateMessage : AppStrings.AppointmentsToCreateMessage, StaffMemberEntities.Count);
        }

        public async void GetDirectionsToJob()
        {
            // Without a geocoded location, the alert tells apart a missing site address from an
            // address that has no location.
            if (ScheduleItem.Job.GeoAddress?.Location == null)
            {
                await AlertAsync(string.IsNullOrEmpty(ScheduleItem.Job.SiteAddress) ? AppStrings.GetDirectionsJobNoAddressMessage : AppStrings.GetDirectionsJobNoLocationMessage);
                return;
            }

            ServiceManager.NavigationService.GetDirectionsToLocation(ScheduleItem.Job.GeoAddress.Location, ScheduleItem.Job.GeoAddress.FormattedAddress);
        }

        public async void NewEmail()
        {
            // The To address is set only when one is found, and the send delegate reads the same
            // emailParams after the dialog has edited them.
            var emailParams = new EmailParams(null, ScheduleItem.Job);

            var toEmail = EmailHelper.GetToEmailAddress(ScheduleItem.Job.Customer, ScheduleItem.Job.CustomerLocation);
            emailParams.ToOptions = EmailHelper.GetEmailToOptions(ScheduleItem.Job.Customer, ScheduleItem.Job.CustomerLocation);
            if (!string.IsNullOrEmpty(toEmail))
            {
                emailParams.To = toEmail;
            }
            
            emailParams.IsMarkAsSentVisible = false;
            emailParams.MarkAsSent = false;
            
            await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, async () => await _emailService.SendJobEmailAsync(ScheduleItem.Job.Id, emailParams));
        }

        public void ShowMessagingOptions()
        {
            var userAndCompany = AppContext.Current.StaffMember.FullName + " - " + AppContext.Current.CompanyInfo.CompanyName;
            var actionSheetItems = new ActionSheetItems(Workspace);
            // Confirming an appointment is offered only while its start time is still in the
            // future.
            if (ScheduleItem.StartTime > DateTimeHelper.GetNow())
            {
                actionSheetItems.Add(AppStrings.ConfirmAppointmentTitle,
                    () => SendTextMessage(ScheduleItem.Job.PrimaryMobileNumber, string.Format(AppStrings.ConfirmAppointmentMessage, $"{ScheduleItem.StartTime:ddd, dd MMMM} at {ScheduleItem.StartTime:h:mmtt}", userAndCompany)));
            }
            // When the job has a site address, the message includes the travel time if one can be
            // worked out, and otherwise falls back to the plain text. A busy indicator stays up
            // during the lookup.
            actionSheetItems.Add(AppStrings.OnMyWayTitle, async () =>
            {
                var onMyWayMessage = string.Format(AppStrings.OnMyWayMessage, userAndCompany);
                if (!string.IsNullOrEmpty(ScheduleItem.Job.SiteAddress))
                {
                    ShowBusyIndicator();
                    var timeToDestination = await GeoHelper.GetTimeToDestinationString(ScheduleItem.Job.SiteAddress);
                    if (!string.IsNullOrEmpty(timeToDestination))
                    {
                        onMyWayMessage = string.Format(AppStrings.OnMyWayTimeMessage, timeToDestination, userAndCompany);
                    }
                    HideBusyIndicator();
                }

                SendTextMessage(ScheduleItem.Job.PrimaryMobileNumber, onMyWayMessage);
            });
            actionSheetItems.Add(AppStrings.RunningLateTitle,
                () => SendTextMessage(ScheduleItem.Job.PrimaryMobileNumber, string.Format(AppStrings.RunningLateMessage, userAndCompany)));
            actionSheetItems.Add(AppStrings.ArrivedTitle,
                () => SendTextMessage(ScheduleItem.Job.PrimaryMobileNumber, string.Format(AppStrings.ArrivedMessage, userAndCompany)));
            actionSheetItems.Add(AppStrings.FinishedTitle,
                () => SendTextMessage(ScheduleItem.Job.PrimaryMobileNumber, string.Format(AppStrings.FinishedMessage, userAndCompany)));
            actionSheetItems.Add(AppStrings.SendTextMessage,
                () => SendTextMessage(ScheduleItem.Job.PrimaryMobileNumber));

            actionSheetItems.PresentActionSheet();
        }

        public void ShowCallingOptions()
        {
            var actionSheetItems = new ActionSheetItems(Workspace, string.Format(AppStrings.CallPhoneNumberTitle, ScheduleItem.Job.PrimaryPhoneNumber),
                () => CallForNumber(ScheduleItem.Job.PrimaryPhoneNumber));

            actionSheetItems.PresentActionSheet();
        }

        private async void CallForNumber(string phoneNumber)
        {
            if (!ServiceManager.Current.PhoneService.MakePhoneCall(phoneNumber))
            {
                await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }
        }
        
        private async void SendTextMessage(string phoneNumber, string message = null)
        {
            if (!ServiceManager.Current.PhoneService.SendTextMessage(phoneNumber, message))
            {
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
            }
        }
        
        private bool IsConnectionSchedulingAvailable()
        {
            return _featureAccessService.IsConnectionSchedulingAvailable();
        }

	    /// <summary>
	    /// Fetches the server copy first. If its start or end time differs, the user is offered a
	    /// reload and nothing is accepted. On an error the item is reloaded and reported as Cancel,
	    /// and on success the returned item is reported as Accept. When the server returns neither
	    /// a result nor an error, the view is dismissed without invoking the callback.
	    /// </summary>
	    public async Task AcceptConnectedScheduleItem()
	    {
	        if (await CheckIfScheduleItemRequireReloading())
            {
                return;
            }

            ShowBusyIndicator();
            var (newScheduleItem, error) = await SchedulerRequests.AcceptScheduleItem(ScheduleItem.Id);
            HideBusyIndicator();
            
            if (error != null)
            {
                await AlertAsync(error.Value.ReasonText);
                var scheduleItem = await GetScheduleItem();
                ReloadScheduleItem(scheduleItem);
                _callback(new SchedulerChanges(ScheduleItem), EditAction.Cancel);
            }
            else if (newScheduleItem != null)
            {
                ReloadScheduleItem(newScheduleItem);
                _callback(new SchedulerChanges(ScheduleItem), EditAction.Accept);
            }

            DismissModalView(TransitionAnimation.Slide);
        }
	    
	    /// <summary>
	    /// Works like AcceptConnectedScheduleItem without the outdated-time check, reporting
	    /// Decline on success.
	    /// </summary>
	    public async Task DeclineConnectedScheduleItem()
	    {
	        ShowBusyIndicator();
	        var (newScheduleItem, error) = await SchedulerRequests.DeclineScheduleItem(ScheduleItem.Id);
	        HideBusyIndicator();

	        if (error != null)
	        {
	            await AlertAsync(error.Value.ReasonText);
                var scheduleItem = await GetScheduleItem();
                ReloadScheduleItem(scheduleItem);
	            _callback(new SchedulerChanges(ScheduleItem), EditAction.Cancel);
	        }
	        else if (newScheduleItem != null)
	        {
                ReloadScheduleItem(newScheduleItem);
	            _callback(new SchedulerChanges(ScheduleItem), EditAction.Decline);
	        }

	        DismissModalView(TransitionAnimation.Slide);
        }

	    /// <summary>
	    /// Returns null both on an error, after alerting the user, and when the server returns
	    /// nothing.
	    /// </summary>
	    public async Task<ScheduleItemEntity> GetScheduleItem()
	    {
	        ShowBusyIndicator();
	        var (scheduleItemEntity, error) = await SchedulerRequests.GetScheduleItemById(ScheduleItem.Id);
	        HideBusyIndicator();
	        if (error != null)
	        {
	            await AlertAsync(error.Value.ReasonText);
	        }
            else if (scheduleItemEntity != null)
            {
                return scheduleItemEntity;
            }

	        return null;
	    }

        /// <summary>
        /// Returns true only when the server copy exists and its times differ. A failed fetch
        /// returns false, so the accept continues.
        /// </summary>
        private async Task<bool> CheckIfScheduleItemRequireReloading()
        {
            var scheduleItem = await GetScheduleItem();
            if (scheduleItem != null)
	        {
	            if (IsScheduleItemOutdated(ScheduleItem, scheduleItem))
	            {
                    var reloadButton = new AlertCustomButton
                    {
                        Caption = AppStrings.Reload,
                        Action = () => ReloadScheduleItem(scheduleItem)
                    };
                    ServiceManager.Current.UserInterfaceService.Alert(null, AppStrings.AppointmentTimeHasBeenUpdatedMessage, reloadButton, null);
                    return true;
                }
            }

            return false;
        }

        private bool IsScheduleItemOutdated(ScheduleItemEntity currentScheduleItem, ScheduleItemEntity updatedScheduleItem)
        {
            return currentScheduleItem.StartTime != updatedScheduleItem.StartTime ||
                   currentScheduleItem.EndTime != updatedScheduleItem.EndTime;
        }

        /// <summary>
        /// A null item is ignored. The server copy is attached to the domain context, and assigning
        /// it through the ScheduleItem setter moves the StaffMember listener onto it.
        /// </summary>
        private void ReloadScheduleItem(ScheduleItemEntity scheduleItem)
        {
            if (scheduleItem == null)
            {
                return;
            }

            ScheduleItem = MellatraDomainContext.Default.ScheduleItems.Attach(scheduleItem);
        }
        
        /// <summary>
        /// Items without a job are skipped. The analytics event is sent before the note is created.
        /// </summary>
        private async Task AddQuickNoteAsync()
        {
            if (!_scheduleItem.JobId.HasValue)
            {
                return;
            }
            
            SendAnalyticsEvent(new AnalyticsEvent()
            {
                Category = "QuickNotes",
                Action = "Click",
                Label = "AppointmentNewNote"
            });

            var noteManager = AppContext.GetService<INoteManager>();
            await noteManager.CreateQuickNoteAsync(_scheduleItem.JobId.Value);
        }
        
        /// <summary>
        /// Only items with a job get a task; the new task opens straight in its editor.
        /// </summary>
        public void AddNewJobTask()
        {
            if(ScheduleItem.Job == null)
                return;
            
            var jobTask = _jobTaskService.AddNewJobTaskForJob(ScheduleItem.JobId);
            AppContext.GetViewModel<NewJobTaskDetailViewModel>().Edit(jobTask);
        }
        
        public class ScheduleItemDetailViewModelValidator
        {
            public static IEnumerable<ValidationResult> Validate(ScheduleItemDetailViewModel scheduleItemDetailViewModel, ValidationContext validationContext)
            {
                var validationResults = new List<ValidationResult>();

                var numberOfStaffCheckResult =
                    ValidateNumberOfStaff(scheduleItemDetailViewModel);
                if (numberOfStaffCheckResult != ValidationResult.Success)
                {
                    validationResults.Add(numberOfStaffCheckResult);
                }

                return validationResults;
            }

            /// <summary>
            /// Returns Success when anything is selected. Otherwise the message names "staff or
            /// connection" or just "staff", depending on whether connection scheduling is
            /// available.
            /// </summary>
            private static ValidationResult ValidateNumberOfStaff(ScheduleItemDetailViewModel scheduleItemDetailViewModel)
            {
                if (scheduleItemDetailViewModel.StaffMemberEntities.Any())
                {
                    return ValidationResult.Success;
                }

                return new ValidationResult(string.Format(AppStrings.ValueRequiredErrorMessage,
                    scheduleItemDetailViewModel.IsConnectionSchedulingAvailable() ? AppStrings.StaffOrConnection : AppStrings.Staff));
            }
        }
    }
}
