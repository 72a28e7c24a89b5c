/*
 * Builds the appointment detail popover: a toolbar whose buttons depend on edit rights and
 * connection status, and a table whose rows are assembled in a fixed order from the view model's
 * schedule item. Most rows are tied to the view model or its schedule item through LegacyBindings,
 * and taps are passed to view-model methods rather than handled here. InitializeServices must have
 * assigned the feature access and messaging services before SetupListeners runs from the
 * constructor, because the listener check and the subscription use both. The staff validation
 * handler is attached in OnShow and detached in Dispose, which also ends the job-task message
 * subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Jobs;

namespace JalneTia
{
    public class ScheduleItemDetailView : ToolBarTableView<ScheduleItemDetailViewModel>
    {
        /// <summary>
        /// Editable staff row. It is only assigned when the item can be edited, and it is where
        /// staff validation errors are shown.
        /// </summary>
        private ListLabelledTextViewWithAvatar _staffMember;
        private IFeatureAccessService _featureAccessService;
        private IMessagingService _messagingService;
        /// <summary>
        /// Job task picker. It stays null unless the job search rows were built while job tasks are
        /// available, and the JobTaskAddedMessage handler checks for that.
        /// </summary>
        private ListPickList _jobTask;

        public ScheduleItemDetailView(MainActivity mainActivity, ScheduleItemDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
            SetupListeners();
        }

        private void SetupListeners()
        {
            // The subscription is only made when job tasks are available, which is the same
            // condition under which the picker can exist.
            if (_featureAccessService.IsJobTasksAvailable())
            {
                _messagingService.Subscribe<JobTaskAddedMessage>(this, message =>
                {
                    // Messages that arrive while no picker exists, for example for an already
                    // saved item, are ignored.
                    if (_jobTask == null)
                    {
                        return;
                    }

                    // The message carries only an id, so the task is looked up in the shared
                    // domain context. An id that isn't found leaves the picker unchanged.
                    var jobTask = MellatraDomainContext.Default.JobTasks.FirstOrDefault(t => t.Id == message.JobTaskId);
                    if (jobTask == null)
                    {
                        return;
                    }

                    _jobTask.SelectedItem = jobTask;
                    _jobTask.Refresh();
                });
            }
        }

        protected override void InitializeServices()
        {
            base.InitializeServices();
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            _messagingService = AppContext.GetService<IMessagingService>();
        }

        protected override void Initialize(ToolBar toolBar, ContentHolder contentHolder)
        {
            base.Initialize(toolBar, contentHolder);

            // Popover size: the width comes from a dimension resource, and the height is the
            // view's measured height at that width plus 30 dips converted to pixels.
            var width = Resources.GetDimensionPixelSize(Resource.Dimension.schedule_item_detail_width);
            var height = this.GetMeasuredHeight(width) + Context.DipsToPixels(30);
            SizeInPopover = new Size(width, height);
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // There are three toolbar layouts. Editable items get Save and Cancel. A connected
            // item assigned to the current staff member but not owned by them gets accept and
            // decline. Everything else gets a single Done button.
            toolBar.Title = AppStrings.Appointment;

            if (ViewModel.CanEdit)
            {
                var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () =>
                {
                    ViewModel.Save();
                });

                toolBar.RightView = saveButton;
                saveButton.SetAutomationId("Save");

                var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
                {
                    ViewModel.Cancel();
                });

                toolBar.LeftView = cancelButton;
                cancelButton.SetAutomationId("Cancel");

                // Returning here stops the editable layout from also reaching the read-only
                // branches below.
                return;
            }

            // Only the assignee of an appointment they don't own can answer it. The owner, or
            // anyone viewing someone else's item, gets the Done layout instead.
            if (!ViewModel.ScheduleItem.IsOwner && ViewModel.ScheduleItem.StaffMember == AppContext.Current.StaffMember)
            {
                var acceptButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AcceptConnectedAppointment, () =>
                {
                    ViewModel.AcceptConnectedScheduleItem();
                });
                var declineButton = new ToolBarButton(Context, SystemButtonType.Danger, AppStrings.DeclineConnectedAppointment, () =>
                {
                    ViewModel.DeclineConnectedScheduleItem();
                });
                acceptButton.SetAutomationId("Accept");
                declineButton.SetAutomationId("Decline");

                // Unconfirmed shows both Accept and Decline. Accepted shows only Decline. Any
                // other status, such as Cancelled, leaves the right side empty, so only Close
                // remains.
                if (ViewModel.ScheduleItem.Status == ScheduleItemStatus.Unconfirmed)
                {
                    toolBar.RightViews = new[] {acceptButton, declineButton};
                }
                else if (ViewModel.ScheduleItem.Status == ScheduleItemStatus.Accepted)
                {
                    toolBar.RightView = declineButton;
                }

                var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, AppStrings.Close, () => { ViewModel.Cancel(); });
                cancelButton.SetAutomationId("Cancel");

                toolBar.LeftView = cancelButton;

            }
            else
            {
                // Done closes the view through Cancel, the same call used by the editable layout's
                // Cancel button.
                var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
                {
                    ViewModel.Cancel();
                });

                toolBar.RightView = doneButton;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // An item whose EntityState is Added has not been saved yet, and this decides which
            // rows appear. Saved items with a job get the job summary. New items get the job
            // picker and the email options. Only saved, editable items get Delete.
            var isNew = ViewModel.ScheduleItem.EntityState == EntityState.Added;

            // Every row up to the notes goes into this one section, in the order of the calls
            // below. The SMS, email and delete parts each add a section of their own after it.
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            if (!isNew && ViewModel.ScheduleItem.Job != null)
            {
                SetupJobInfoSection(section);
            }

            SetupStaffSelectSection(section);
            SetupConnectionStatusSection(section);
            SetupTimeSection(section);

            if (isNew)
            {
                SetupJobSearchSection(section);
            }

            SetupNoteSection(section);

            // SMS reminder options need the feature to be enabled and appear only for the item's
            // owner.
            if (_featureAccessService.IsSmsAppointmentRemindersEnabled() && ViewModel.ScheduleItem.IsOwner)
            {
                SetupSMSNotificationSection(tableView);
            }

            // Don't want to show on edit because then the email would be sent out again if it wasn't unticked.
            if (isNew && LanguageHelper.FeatureAvailableForLanguages())
            {
                SetupCustomerEmailNotificationSection(tableView);
            }

            // Delete appears for a saved item the user may edit, or for a Cancelled item the user
            // doesn't own. In the second case no edit rights are needed.
            if ((!isNew && ViewModel.CanEdit) || (ViewModel.ScheduleItem.Status == ScheduleItemStatus.Cancelled && !ViewModel.ScheduleItem.IsOwner))
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () =>
                {
                    ViewModel.Delete();
                });
                deleteButton.SetAutomationId("Delete");

                // Delete gets its own section, added last, so it sits below the SMS and email
                // sections.
                var deleteSection = new TableViewSection(Context) {deleteButton};
                tableView.Sections.Add(deleteSection);
            }
        }

        /// <summary>
        /// Job summary for a saved item: an overview card with four action buttons, a row for
        /// opening the job, and read-only task, customer and site rows.
        /// </summary>
        private void SetupJobInfoSection(TableViewSection section)
        {
            var jobDetail = new DetailOverviewControl(Context);
            jobDetail.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
            jobDetail.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            jobDetail.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            jobDetail.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
            // The left badge starts with empty text. The JobNumber binding below fills it in.
            jobDetail.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);

            jobDetail.LegacyBindings.Add("MainTitle", ViewModel.ScheduleItem.Job, "CustomerName");
            // The right badge's appearance is derived from the job status through a converter.
            jobDetail.LegacyBindings.Add("RightBadgeProperties", ViewModel.ScheduleItem.Job, "JobStatus", LegacyBindingMode.OneWayToSource, new JobStatusToBadgePropertiesConverter());
            jobDetail.LegacyBindings.Add("LeftBadgeText", ViewModel.ScheduleItem.Job, "JobNumber");
            jobDetail.LegacyBindings.Add("FirstRowOfDetails", ViewModel.ScheduleItem.Job, "SiteAddress");
            // Each action button is disabled while its source field is empty, using the inverted
            // has-content converter. An empty site address disables the first button, an empty
            // customer email the second, an empty primary phone the third, and an empty primary
            // mobile the fourth.
            jobDetail.LegacyBindings.Add("FirstButtonDisabled", ViewModel.ScheduleItem.Job, "SiteAddress", LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());

            jobDetail.FirstButtonTapped = () =>
            {
                ViewModel.GetDirectionsToJob();
            };

            jobDetail.LegacyBindings.Add("SecondButtonDisabled", ViewModel.ScheduleItem.Job, "CustomerEmail", LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());

            jobDetail.SecondButtonTapped = () =>
            {
                ViewModel.NewEmail();
            };

            jobDetail.LegacyBindings.Add("ThirdButtonDisabled", ViewModel.ScheduleItem.Job, "PrimaryPhoneNumber", LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());

            jobDetail.ThirdButtonTapped = () =>
            {
                ViewModel.ShowCallingOptions();
            };

            jobDetail.LegacyBindings.Add("FourthButtonDisabled", ViewModel.ScheduleItem.Job, "PrimaryMobileNumber", LegacyBindingMode.OneWayToSource, new InvertedStringHasContentToBooleanTypeConverter());

            jobDetail.FourthButtonTapped = () =>
            {
                ViewModel.ShowMessagingOptions();
            };

            section.Add(jobDetail);

            // With quick notes enabled, one paired row offers both a new job note and going to the
            // job. Otherwise a single button is shown, captioned with the GotoJob text, a space
            // and the job number.
            if (FeatureToggleHelper.IsMobileQuickNoteEnabled())
            {
                var doubleButton = new DoubleListButton(Context,
                    SystemButtonType.Success, AppStrings.NewJobNote,
                    () =>
                    {
                        ViewModel.AddQuickNoteCommand.Execute(this);
                    },
                    SystemButtonType.Default, AppStrings.GotoJob,
                    () =>
                    {
                        ViewModel.EditJob();
                    });
                section.Add(doubleButton);
                doubleButton.SetAutomationId("EditJobAndQuickNoteButtons");
            }
            else
            {
                var editJob = new ListButton(Context, SystemButtonType.Default, () => { ViewModel.EditJob(); }) { Text = AppStrings.GotoJob + " " + ViewModel.ScheduleItem.Job.JobNumber };
                section.Add(editJob);
                editJob.SetAutomationId("GoToJob");
            }

            // The task row is only added if a task is already set when the view is built. Its text
            // is bound through a property path that starts at the view model.
            if (ViewModel.ScheduleItem.JobTask != null)
            {
                var jobTask = new ListLabelledTextView(Context, AppStrings.JobTask);
                jobTask.LegacyBindings.Add("Text", ViewModel, "ScheduleItem.JobTask.DisplayName");
                jobTask.IsMultiline = true;
                jobTask.IsEnabled = false;
                section.Add(jobTask);
                jobTask.SetAutomationId("JobTask");
            }
            
            var customer = new ListLabelledTextView(Context, AppStrings.Customer);
            customer.LegacyBindings.Add("Text", ViewModel.ScheduleItem, "JobCustomerAndCustomerLocationCaption");
            customer.IsMultiline = true;
            customer.IsEnabled = false;
            customer.SetAutomationId("Customer");
            section.Add(customer);

            // Whether the site address row exists depends on the address at build time. The
            // binding updates the row's text but never adds or removes the row.
            if (!string.IsNullOrEmpty(ViewModel.ScheduleItem.Job.SiteAddress))
            {
                var siteAddress = new ListLabelledTextView(Context, AppStrings.SiteAddress);
                siteAddress.LegacyBindings.Add("Text", ViewModel.ScheduleItem, "JobSiteAddress");
                siteAddress.IsMultiline = true;
                siteAddress.IsEnabled = false;
                siteAddress.SetAutomationId("SiteAddress");
                section.Add(siteAddress);
            }
        }

        /// <summary>
        /// Staff row: editable items get a tappable avatar row that opens staff selection and
        /// receives validation errors. Other items get a disabled text row showing StaffMemberName.
        /// </summary>
        private void SetupStaffSelectSection(TableViewSection section)
        {
            if (ViewModel.CanEdit)
            {
                // The initial label depends on whether connection scheduling is available. The
                // LabelText binding below then sets it from StaffConnectionLabel.
                _staffMember = new ListLabelledTextViewWithAvatar(Context, _featureAccessService.IsConnectionSchedulingAvailable() ? (AppStrings.StaffAndConnections) : (AppStrings.Staff))
                {
                    IsEnabled = true,
                    Hint = AppStrings.Required,
                    RightItemAccessoryType = ListItemAccessoryType.Arrow
                };
                _staffMember.LegacyBindings.Add("LabelText", ViewModel, "StaffConnectionLabel");
                _staffMember.LegacyBindings.Add("Text", ViewModel, "StaffMembersCaption");
                _staffMember.LegacyBindings.Add("StaffMemberEntities", ViewModel, "StaffMemberEntities");

                _staffMember.ItemClick += (s, e) => { ViewModel.SelectStaff(); };

                _staffMember.SetAutomationId("Staff");
                section.Add(_staffMember);
            }
            else
            {
                var staffMemberItem = new ListLabelledTextView(Context, _featureAccessService.IsConnectionSchedulingAvailable() ? (AppStrings.StaffAndConnections) : (AppStrings.Staff));
                staffMemberItem.LegacyBindings.Add("LabelText", ViewModel, "StaffConnectionLabel");
                staffMemberItem.LegacyBindings.Add("Text", ViewModel.ScheduleItem, "StaffMemberName");

                staffMemberItem.IsEnabled = false;

                staffMemberItem.SetAutomationId("Staff");
                section.Add(staffMemberItem);
            }

            // An untitled indicator row shows MultiAppointmentCaption. It is added whether or not
            // the item is editable.
            var linkedAppointmentItem = new IndicatorTableView(Context, string.Empty);
            linkedAppointmentItem.LegacyBindings.Add("Caption", ViewModel, "MultiAppointmentCaption");

            section.Add(linkedAppointmentItem);
            linkedAppointmentItem.SetAutomationId("AppointmentCreationIndicator");
        }

        /// <summary>
        /// Only connected appointments add anything here.
        /// </summary>
        private void SetupConnectionStatusSection(TableViewSection section)
        {
            if (!ViewModel.ScheduleItem.IsConnectedAppointment)
            {
                return;
            }

            // For a cancelled appointment the user doesn't own, a notice replaces the status row.
            // It is inserted at index 0, above the job summary and staff rows already in the
            // section.
            if (!ViewModel.ScheduleItem.IsOwner && ViewModel.ScheduleItem.Status == ScheduleItemStatus.Cancelled)
            {
                var cancelView = new InfoView(Context) { InfoText = AppStrings.AppointmentHasBeenCancelledText };

                section.Items.Insert(0, cancelView);
            }
            else
            {
                // The title describes the other side's response when the user owns the item or
                // someone else is assigned. It describes the user's own response only when the
                // user is the assignee and not the owner.
                var status = new ListLabelledTextView(Context, ViewModel.ScheduleItem.IsOwner || ViewModel.ScheduleItem.StaffMember != AppContext.Current.StaffMember ? (AppStrings.TheirAppointmentResponseTitle) : (AppStrings.YourAppointmentResponseTitle));
                status.LegacyBindings.Add("Text", ViewModel.ScheduleItem, "Status", converter: new AppointmentStatusToStringConverter());
                section.Add(status);
            }

        }

        private void SetupTimeSection(TableViewSection section)
        {
            // WorkingDayStart is read as a number of hours. For example, 7.5 becomes a 7:30
            // offset, so the start time picker defaults to 07:30 on the start date.
            var startOfDay = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayStart));

            var startDate = new ListDatePicker(Context, AppStrings.StartDate);
            // All four pickers are editable only when the view model allows editing, and each
            // shows the Required hint until it has a value.
            startDate.IsEnabled = ViewModel.CanEdit;
            startDate.Hint = AppStrings.Required;
            startDate.Format = DateTimeFormat.NoDayDate;
            startDate.LegacyBindings.Add("Value", ViewModel.ScheduleItem, "NullableStartDate");
            section.Add(startDate);
            startDate.SetAutomationId("StartDate");

            var startTime = new ListTimePicker(Context, AppStrings.StartTime);
            startTime.IsEnabled = ViewModel.CanEdit;
            startTime.Hint = AppStrings.Required;
            startTime.LegacyBindings.Add("Value", ViewModel.ScheduleItem, "NullableStartTime");
            // To make the start date placeholder correct for an intial value
            startTime.DefaultValue = startDate.Value.Value.Add(startOfDay);
            startTime.Is24Hour = DateTimeHelper.Use24Hour;
            section.Add(startTime);
            startTime.SetAutomationId("StartTime");

            var endDate = new ListDatePicker(Context, AppStrings.EndDate);
            endDate.IsEnabled = ViewModel.CanEdit;
            endDate.Hint = AppStrings.Required;
            endDate.Format = DateTimeFormat.NoDayDate;
            endDate.LegacyBindings.Add("Value", ViewModel.ScheduleItem, "NullableEndDate");
            section.Add(endDate);
            endDate.SetAutomationId("EndDate");

            var endTime = new ListTimePicker(Context, AppStrings.EndTime);
            endTime.IsEnabled = ViewModel.CanEdit;
            endTime.Hint = AppStrings.Required;
            endTime.LegacyBindings.Add("Value", ViewModel.ScheduleItem, "NullableEndTime");
            // The end time's default is bound to SuggestedEndTime on the item, unlike the start
            // time, which uses the working-day offset.
            endTime.LegacyBindings.Add("DefaultValue", ViewModel.ScheduleItem, "SuggestedEndTime");
            endTime.Is24Hour = DateTimeHelper.Use24Hour;
            section.Add(endTime);
            endTime.SetAutomationId("EndTime");
        }

        /// <summary>
        /// Job picker plus an optional job-task picker. These are built only for new items.
        /// </summary>
        private void SetupJobSearchSection(TableViewSection section)
        {
            var searchForJob = new ListSearchablePickList(Context, AppStrings.Job)
            {
                DisplayPath = "JobNumber",
                SearchHint = AppStrings.SearchForJob,
                NoItemsHint = AppStrings.JobNotFound,
                IsNoItemsHintVisible = true,
                ListViewItemViewType = typeof(JobListStatusView),
                IsAddButtonVisible = true
            };
            searchForJob.SetAutomationId("SearchForJob");

            // The search is awaited on the view model and the results are passed back through the
            // event's callback. If there is no callback, the results are dropped.
            searchForJob.Search += async (s, e) =>
            {
                e.Callback?.Invoke(await ViewModel.SearchForJob(e.SearchText));
            };

            searchForJob.AddButtonClick += (sender, args) =>
            {
                // The picker is popped from the workspace before AddNewJob is called.
                searchForJob.PopFromWorkspace(false);
                ViewModel.AddNewJob();
            };

            searchForJob.LegacyBindings.Add("SelectedItem", ViewModel.ScheduleItem, "Job");
            // Whether a job can be chosen, and which hint is shown, both come from the view model.
            searchForJob.LegacyBindings.Add("IsEnabled", ViewModel, "JobIsEnabled");
            searchForJob.LegacyBindings.Add("Hint", ViewModel, "JobHintText");

            section.Add(searchForJob);

            if (_featureAccessService.IsJobTasksAvailable())
            {
                // The task list is supplied through a function, so each read returns
                // JobTasksFromJob for whichever job is currently selected.
                _jobTask = new ListPickList(Context, AppStrings.JobTask)
                {
                    Hint = AppStrings.Optional,
                    AllowUnselect = true,
                    DisplayPath = "DisplayName",
                    ItemsSourceFunc = () => ViewModel.ScheduleItem.JobTasksFromJob,
                    IsAddButtonVisible = true,
                    ShowNoItemsElementIfEmpty = true,
                    NoItemsCaption = AppStrings.NoJobTasks
                };
                // A task created elsewhere is selected in this picker when a JobTaskAddedMessage
                // carrying its id arrives.
                _jobTask.AddButtonClick += (sender, args) =>
                {
                    ViewModel.AddNewJobTask();
                };

                _jobTask.LegacyBindings.Add("SelectedItem", ViewModel.ScheduleItem, "JobTask");
                // The task picker stays hidden until a job is selected.
                _jobTask.LegacyBindings.Add("IsVisible", ViewModel.ScheduleItem, "IsJobSelected");

                section.Add(_jobTask);
                _jobTask.SetAutomationId("JobTask");
            }
        }

        private void SetupNoteSection(TableViewSection section)
        {
            // Notes can only be edited when the view model allows editing.
            var notes = new ListLabelledEditText(Context, AppStrings.Notes) { IsEnabled = ViewModel.CanEdit, IsMultiline = true, EntrySize = MultilineEntrySize.Large, Orientation = Orientation.Vertical};
            notes.LegacyBindings.Add("Text", ViewModel.ScheduleItem, "Notes");

            section.Add(notes);
            notes.SetAutomationId("Description");
        }

        private void SetupSMSNotificationSection(TableView tableView)
        {
            // Two tick rows, for the customer mobile and the site mobile, each shown only when its
            // number is valid. The section's own visibility follows HasValidSMSNumbers.
            var smsNotifcationSection = new TableViewSection(Context, AppStrings.TextReminderTitle);

            // The ticks can only be changed by staff whose role can dispatch jobs.
            var phone = new ListTickMessageView(Context)
            {
                DetailText = AppStrings.CustomerMobile,
                IsEnabled = AppContext.Current.StaffMember.Role.CanDispatchJobs
            };
            phone.LegacyBindings.Add("IsChecked", ViewModel.ScheduleItem, "CustomerSMSEnabled");
            phone.LegacyBindings.Add("TitleText", ViewModel.ScheduleItem, "JobCustomerMobileNumber");
            phone.LegacyBindings.Add("IsVisible", ViewModel.ScheduleItem, "HasValidCustomerNumber");

            smsNotifcationSection.Add(phone);
            phone.SetAutomationId("UseCustomerSMS");

            var mobile = new ListTickMessageView(Context)
            {
                DetailText = AppStrings.SiteMobile,
                IsEnabled = AppContext.Current.StaffMember.Role.CanDispatchJobs
            };
            mobile.LegacyBindings.Add("IsChecked", ViewModel.ScheduleItem, "SiteSMSEnabled");
            mobile.LegacyBindings.Add("TitleText", ViewModel.ScheduleItem, "JobSiteMobileNumber");
            mobile.LegacyBindings.Add("IsVisible", ViewModel.ScheduleItem, "HasValidSiteNumber");

            smsNotifcationSection.Add(mobile);
            mobile.SetAutomationId("UseSiteSMS");

            smsNotifcationSection.LegacyBindings.Add("IsVisible", ViewModel.ScheduleItem, "HasValidSMSNumbers");

            tableView.Sections.Add(smsNotifcationSection);
        }

        private void SetupCustomerEmailNotificationSection(TableView tableView)
        {
            // Customer and site email ticks plus an optional message. Each tick row is visible
            // only while its email has content, and the whole section follows
            // HasPossibleNotificationEmails.
            var section = new TableViewSection(Context, AppStrings.CustomerEmailNotificationTitle);

            var emailCustomer = new ListTickMessageView(Context)
            {
                DetailText = AppStrings.CustomerEmail
            };
            emailCustomer.LegacyBindings.Add("IsVisible", ViewModel.ScheduleItem, "JobCustomerEmail", LegacyBindingMode.OneWayToSource, new StringHasContentToBooleanTypeConverter());
            emailCustomer.LegacyBindings.Add("IsChecked", ViewModel.ScheduleItem, "CustomerEmailNotified");
            emailCustomer.LegacyBindings.Add("TitleText", ViewModel.ScheduleItem, "JobCustomerEmail");

            section.Add(emailCustomer);
            emailCustomer.SetAutomationId("UseCustomerEmail");

            var emailSite = new ListTickMessageView(Context)
            {
                DetailText = AppStrings.JobSiteEmail
            };
            emailSite.LegacyBindings.Add("IsVisible", ViewModel.ScheduleItem, "JobSiteEmail", LegacyBindingMode.OneWayToSource, new StringHasContentToBooleanTypeConverter());
            emailSite.LegacyBindings.Add("IsChecked", ViewModel.ScheduleItem, "SiteEmailNotified");
            emailSite.LegacyBindings.Add("TitleText", ViewModel.ScheduleItem, "JobSiteEmail");

            section.Add(emailSite);
            emailSite.SetAutomationId("UseSiteEmail");

            var optionalMessage = new ListLabelledEditText(Context, AppStrings.OptionalMessage) {IsMultiline = true, EntrySize = MultilineEntrySize.Large, Orientation = Orientation.Vertical};
            optionalMessage.LegacyBindings.Add("Text", ViewModel.ScheduleItem, "OptionalMessage");

            section.Add(optionalMessage);
            optionalMessage.SetAutomationId("Message");

            section.LegacyBindings.Add("IsVisible", ViewModel.ScheduleItem, "HasPossibleNotificationEmails");

            tableView.Sections.Add(section);
        }

        protected override void OnShow()
        {
            // The handler is attached on each show. Dispose detaches it only when disposing is
            // true.
            ViewModel.OnValidationStaffMemberErrors += HandleOnValidationStaffMemberErrors;
            base.OnShow();
        }

        public void HandleOnValidationStaffMemberErrors(object sender, ICollection<ValidationResult> e)
        {
            // An empty result returns early, leaving any errors the staff row already shows in
            // place.
            if (!e.Any())
            {
                return;
            }

            // Each result's ErrorMessage is converted to a string, and the resulting list is shown
            // on the editable staff row.
            var messages = e.Select(message => message.ErrorMessage.ToString()).ToList();

            _staffMember.SetDataErrors(messages);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The validation handler is only detached when disposing is true. The message
                // subscription is removed in both cases, after the base dispose.
                ViewModel.OnValidationStaffMemberErrors -= HandleOnValidationStaffMemberErrors;
            }

            base.Dispose(disposing);
            TearDownListeners();
        }

        private void TearDownListeners()
        {
            // Ends this view's JobTaskAddedMessage subscription, so the job-task selection handler
            // stops running.
            _messagingService.Unsubscribe<JobTaskAddedMessage>(this);
        }
    }
}
