/*
 * Builds the appointment detail screen as a table of cells bound to the view model and its
 * ScheduleItem. The toolbar buttons depend on whether the item can be edited, or is someone else's
 * item assigned to the current staff member, or is view-only. InitializeTableView chooses which
 * Setup methods run from the item's state: new or saved, job present, sole trader, connected,
 * owner, status, and the reminder and language settings. The editable staff cell is kept so
 * validation errors from the view model can be shown on it. OnShow subscribes to that error event
 * and Dispose unsubscribes.
 */
using System;
using Android.Content;
using Android.Views;
using System.Linq;
using Android.Widget;

namespace JalneTia
{
    public class ScheduleItemDetailView : ToolBarTableView<ScheduleItemDetailViewModel>
    {
        /// <summary>
        /// Assigned only by SetupStaffSelectSection when the item is editable.
        /// HandleOnValidationStaffMemberErrors writes its errors here.
        /// </summary>
        private ListLabelledTextViewWithAvatar _staffMember;

        public ScheduleItemDetailView(MainActivity mainActivity, ScheduleItemDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        /// <summary>
        /// Runs the base setup first, then sizes the popover. The width comes from a dimension
        /// resource, and the height is the view measured at that width plus 30 dp turned into
        /// pixels. For example, a measured 500 px plus a 60 px conversion gives a 560 px height.
        /// </summary>
        protected override void Initialize(ToolBar toolBar, ContentHolder contentHolder)
        {
            base.Initialize(toolBar, contentHolder);

            var targetWidth = Resources.GetDimensionPixelSize(2131099787);
            var targetHeight = this.GetMeasuredHeight(targetWidth) + Context.DipsToPixels(30);

            SizeInPopover = new System.Drawing.Size(targetWidth, targetHeight);
        }

        /// <summary>
        /// An editable item gets Save and Cancel. A non-owned item assigned to the current staff
        /// member gets accept or decline actions plus Close. Every other case gets a single Done
        /// button, which also calls Cancel.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Appointment;

            if (ViewModel.CanEdit)
            {
                var save = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save());
                toolBar.RightView = save;

                var cancel = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
                toolBar.LeftView = cancel;
            }
            else if (!ViewModel.ScheduleItem.IsOwner && ViewModel.ScheduleItem.StaffMember == AppContext.Current.StaffMember)
            {
                // This branch covers items owned by someone else but assigned to the current staff
                // member, who is asked to respond to them.
                var accept = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AcceptConnectedAppointment, () => ViewModel.AcceptConnectedScheduleItem());
                var decline = new ToolBarButton(Context, SystemButtonType.Danger, AppStrings.DeclineConnectedAppointment, () => ViewModel.DeclineConnectedScheduleItem());

                // Attention status offers both accept and decline, and Accepted offers only
                // decline. Any other status leaves the right side empty, so only Close remains.
                if (ViewModel.ScheduleItem.Status == ScheduleItemEntity.ScheduleItemStatus.Attention)
                {
                    toolBar.RightViews = new ToolBarButton[] { accept, decline };
                }
                else if (ViewModel.ScheduleItem.Status == ScheduleItemEntity.ScheduleItemStatus.Accepted)
                {
                    toolBar.RightView = decline;
                }

                var cancel = new ToolBarButton(Context, SystemButtonType.Cancel, AppStrings.Close, () => ViewModel.Cancel());
                toolBar.LeftView = cancel;
            }
            else
            {
                var done = new ToolBarButton(this.Context, SystemButtonType.Done, () => this.ViewModel.Cancel());
                toolBar.RightView = done;
            }
        }

        /// <summary>
        /// The sections appear in the order they are added. Every cell except the reminder, email
        /// and delete cells goes into one header section. Within that header section, the job info,
        /// staff, connection status, time, job search and notes cells follow this call order.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            var isNew = ViewModel.ScheduleItem.EntityState == EntityState.New;

            var headerSection = new TableViewSection(Context);
            tableView.Sections.Add(headerSection);

            // A saved item with a job gets the job summary. New items instead get the job picker
            // added further down.
            if (!isNew && ViewModel.ScheduleItem.Job != null)
            {
                SetupJobInfoSection(headerSection);
            }

            // Sole traders have no staff to choose from, so the staff cells are left out entirely.
            if (!ViewModel.IsSoleTrader)
            {
                SetupStaffSelectSection(headerSection);
            }

            SetupConnectionStatusSection(headerSection);

            SetupTimeSection(headerSection);

            if (isNew)
            {
                SetupJobSearchSection(headerSection);
            }

            SetupNoteSection(headerSection);

            // SMS reminders need the feature switched on and the current user owning the item.
            if (AppContext.Current.AreSMSRemindersEnabled && ViewModel.ScheduleItem.IsOwner)
            {
                SetupSMSNotificationSection(tableView);
            }

            // The email notification section is shown only while the item is new and the language
            // check allows the hidden feature.
            if (isNew && LanguageHelper.CanAccessLanguageHiddenFeature())
            {
                SetupCustomerEmailNotificationSection(tableView);
            }

            // Delete is offered on saved, editable items, and also on any Cancelled item the user
            // does not own. For example, a read-only item with Cancelled status and IsOwner false
            // still gets the button.
            if ((!isNew && ViewModel.CanEdit) || ((ViewModel.ScheduleItem.Status == AppointmentEntity.ScheduleItemStatus.Cancelled) && !ViewModel.ScheduleItem.IsOwner))
            {
                var button = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());

                var deleteSection = new TableViewSection(Context)
                                    {
                                        button
                                    };
                tableView.Sections.Add(deleteSection);
            }
        }

        /// <summary>
        /// Builds the job summary card and the read-only job rows. It runs only when
        /// ScheduleItem.Job is set, and the direct reads of Job.JobNumber and Job.SiteAddress below
        /// depend on that.
        /// </summary>
        private void SetupJobInfoSection(TableViewSection section)
        {
            var jobInfoSectionCell = new DetailOverviewControl(Context);

            jobInfoSectionCell.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
            jobInfoSectionCell.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
            jobInfoSectionCell.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
            jobInfoSectionCell.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);

            // The left badge starts with a fixed colour and empty text. Its text is then bound to
            // the job number.
            jobInfoSectionCell.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
            jobInfoSectionCell.Bindings.Add("MainTitle", ViewModel.ScheduleItem.Job, "CustomerName");
            jobInfoSectionCell.Bindings.Add("RightBadgeProperties", ViewModel.ScheduleItem.Job, "JobStatus", BindingMode.OneWay, new JobStatusToBadgePropertiesConverter());
            jobInfoSectionCell.Bindings.Add("LeftBadgeText", ViewModel.ScheduleItem.Job, "JobNumber");
            jobInfoSectionCell.Bindings.Add("FirstRowOfDetails", ViewModel.ScheduleItem.Job, "SiteAddress");
            // Each action button is disabled while its source string has no content. An empty
            // SiteAddress disables navigate, an empty CustomerEmail disables email, and the
            // primary phone and mobile numbers control the call and message buttons the same way.
            jobInfoSectionCell.Bindings.Add("FirstButtonDisabled", ViewModel.ScheduleItem.Job, "SiteAddress", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            jobInfoSectionCell.FirstButtonTapped = () => ViewModel.GetDirectionsToJob();

            jobInfoSectionCell.Bindings.Add("SecondButtonDisabled", ViewModel.ScheduleItem.Job, "CustomerEmail", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            jobInfoSectionCell.SecondButtonTapped = () => ViewModel.NewEmail();

            jobInfoSectionCell.Bindings.Add("ThirdButtonDisabled", ViewModel.ScheduleItem.Job, "PrimaryPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            jobInfoSectionCell.ThirdButtonTapped = () => ViewModel.ShowCallingOptions();

            jobInfoSectionCell.Bindings.Add("FourthButtonDisabled", ViewModel.ScheduleItem.Job, "PrimaryMobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            jobInfoSectionCell.FourthButtonTapped = () => ViewModel.ShowMessagingOptions();

            section.Add(jobInfoSectionCell);

            // The caption is built once from the current job number, so it does not follow later
            // changes to the number.
            var viewJobListItem = new ListButton(Context, SystemButtonType.Default, () => ViewModel.EditJob())
            {
                Text = AppStrings.GotoJob + " " + ViewModel.ScheduleItem.Job.JobNumber
            };

            section.Add(viewJobListItem);

            // The task row is added only if a task was set when the screen was built, though its
            // text is bound through the view model path.
            if (ViewModel.ScheduleItem.JobTask != null)
            {
                var jobTaskListItem = new ListLabelledTextView(Context, AppStrings.JobTask);
                jobTaskListItem.Bindings.Add("Text", ViewModel, "ScheduleItem.JobTask.DisplayName");
                jobTaskListItem.IsMultiline = true;
                jobTaskListItem.IsEnabled = false;

                section.Add(jobTaskListItem);
            }

            var customerListItem = new ListLabelledTextView(Context, AppStrings.Customer);
            customerListItem.Bindings.Add("Text", ViewModel.ScheduleItem, "JobCustomerAndCustomerLocationCaption");
            customerListItem.IsMultiline = true;
            customerListItem.IsEnabled = false;

            section.Add(customerListItem);

            // The address row is added only if the address had content at build time. The binding
            // then updates the row's text but never adds or removes the row.
            if (!string.IsNullOrEmpty(ViewModel.ScheduleItem.Job.SiteAddress))
            {
                var siteAddressListItem = new ListLabelledTextView(Context, AppStrings.SiteAddress);
                siteAddressListItem.Bindings.Add("Text", ViewModel.ScheduleItem, "JobSiteAddress");
                siteAddressListItem.IsMultiline = true;
                siteAddressListItem.IsEnabled = false;

                section.Add(siteAddressListItem);
            }
        }

        /// <summary>
        /// An editable item gets a tappable staff picker with avatars, kept in _staffMember for
        /// error display. Otherwise a disabled row shows the assigned staff member's name. Either
        /// way, a multi-appointment indicator row follows.
        /// </summary>
        private void SetupStaffSelectSection(TableViewSection section)
        {
            if (ViewModel.CanEdit)
            {
                // The starting label depends on the connections feature toggle. LabelText is also
                // bound to StaffConnectionLabel below.
                _staffMember = new ListLabelledTextViewWithAvatar(Context, FeatureToggleHelper.IsConnectionsEnabled() ? AppStrings.StaffAndConnections : AppStrings.Staff)
                               {
                                   IsEnabled = true,
                                   Hint = AppStrings.Required,
                                   RightItemAccessoryType = ListItemAccessoryType.Arrow
                               };

                _staffMember.Bindings.Add("LabelText", ViewModel, "StaffConnectionLabel");
                _staffMember.Bindings.Add("Text", ViewModel, "StaffMembersCaption");
                _staffMember.Bindings.Add("StaffMemberEntities", ViewModel, "StaffMemberEntities");
                // Tapping the row opens staff selection in the view model rather than editing
                // inline.
                _staffMember.ItemClick += (s, e) => ViewModel.SelectStaff();

                section.Add(_staffMember);
            }
            else
            {
                var staffSelectCell = new ListLabelledTextView(Context, FeatureToggleHelper.IsConnectionsEnabled() ? AppStrings.StaffAndConnections : AppStrings.Staff);
                staffSelectCell.Bindings.Add("LabelText", ViewModel, "StaffConnectionLabel");
                staffSelectCell.Bindings.Add("Text", ViewModel.ScheduleItem, "StaffMemberName");

                staffSelectCell.IsEnabled = false;

                section.Add(staffSelectCell);
            }

            var multiAppointmentSectionCell = new IndicatorTableView(Context, string.Empty);
            multiAppointmentSectionCell.Bindings.Add("Caption", ViewModel, "MultiAppointmentCaption");

            section.Add(multiAppointmentSectionCell);
        }

        /// <summary>
        /// Adds nothing unless the item is a connected appointment.
        /// </summary>
        private void SetupConnectionStatusSection(TableViewSection section)
        {
            if (!ViewModel.ScheduleItem.IsConnectedAppointment)
            {
                return;
            }

            // A non-owner viewing a cancelled item gets a notice inserted at the top of the header
            // section, ahead of the job and staff cells already added. Everyone else gets a
            // response-status row appended at the end.
            if (!ViewModel.ScheduleItem.IsOwner && ViewModel.ScheduleItem.Status == AppointmentEntity.ScheduleItemStatus.Cancelled)
            {
                var infoView = new InfoView(Context) { InfoText = AppStrings.AppointmentHasBeenCancelledText };
                section.Items.Insert(0, infoView);
            }
            else
            {
                // The title reads as "their" response for the owner, or when the item is assigned
                // to someone other than the current staff member. It reads as "your" response only
                // for a non-owner who is the assignee.
                var connectedJobAppointmentStatusListItem = new ListLabelledTextView(Context,
                    (ViewModel.ScheduleItem.IsOwner || ViewModel.ScheduleItem.StaffMember != AppContext.Current.StaffMember)
                        ? AppStrings.TheirAppointmentResponseTitle
                        : AppStrings.YourAppointmentResponseTitle);
                // Two-way binding that converts between the status value and display text with
                // AppointmentStatusToStringConverter.
                connectedJobAppointmentStatusListItem.Bindings.Add("Text", ViewModel.ScheduleItem, "Status", BindingMode.TwoWay, new AppointmentStatusToStringConverter());
                section.Add(connectedJobAppointmentStatusListItem);
            }
        }

        /// <summary>
        /// Adds start and end date and time pickers, which can be changed only when the item is
        /// editable.
        /// </summary>
        private void SetupTimeSection(TableViewSection section)
        {
            // The working-day start option is converted to a double and taken as hours. For
            // example, 8.5 becomes 8 hours 30 minutes.
            var suggestTime = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayStart));

            var scheduleStartDayPicker = new ListDatePicker(Context, AppStrings.StartDate);
            scheduleStartDayPicker.IsEnabled = ViewModel.CanEdit;
            scheduleStartDayPicker.Hint = AppStrings.Required;
            scheduleStartDayPicker.Format = DateTimeFormat.DayDateUK;
            scheduleStartDayPicker.Bindings.Add("Value", ViewModel.ScheduleItem, "NullableStartDate");

            section.Add(scheduleStartDayPicker);

            var scheduleStartTimePicker = new ListTimePicker(Context, AppStrings.StartTime);
            scheduleStartTimePicker.IsEnabled = ViewModel.CanEdit;
            scheduleStartTimePicker.Hint = AppStrings.Required;
            scheduleStartTimePicker.Bindings.Add("Value", ViewModel.ScheduleItem, "NullableStartTime");
            // The start time default is the start date picker's value plus the working-day start.
            // For example, a date at midnight plus 8 hours suggests 08:00 that day. It reads the
            // date once, right after the date binding is added, so a later date change does not
            // move this default.
            scheduleStartTimePicker.DefaultValue = scheduleStartDayPicker.Value.Value.Add(suggestTime);
            section.Add(scheduleStartTimePicker);

            var scheduleFinishDayPicker = new ListDatePicker(Context, AppStrings.EndDate);
            scheduleFinishDayPicker.IsEnabled = ViewModel.CanEdit;
            scheduleFinishDayPicker.Hint = AppStrings.Required;
            scheduleFinishDayPicker.Format = DateTimeFormat.DayDateUK;
            scheduleFinishDayPicker.Bindings.Add("Value", ViewModel.ScheduleItem, "NullableEndDate");

            section.Add(scheduleFinishDayPicker);

            var scheduleFinishTimePicker = new ListTimePicker(Context, AppStrings.EndTime);
            scheduleFinishTimePicker.IsEnabled = ViewModel.CanEdit;
            scheduleFinishTimePicker.Hint = AppStrings.Required;
            scheduleFinishTimePicker.Bindings.Add("Value", ViewModel.ScheduleItem, "NullableEndTime");
            // Unlike the start time, the end time default is bound to SuggestedEndTime, so it
            // follows the item instead of being fixed at build time.
            scheduleFinishTimePicker.Bindings.Add("DefaultValue", ViewModel.ScheduleItem, "SuggestedEndTime");

            section.Add(scheduleFinishTimePicker);
        }

        /// <summary>
        /// Runs only for new items. It adds a searchable job picker, then a task picker fed from
        /// whichever job is selected.
        /// </summary>
        private void SetupJobSearchSection(TableViewSection section)
        {
            var searchForJob = new ListSearchablePickList(Context, AppStrings.Job)
                               {
                                   DisplayPath = "JobNumber",
                                   SearchHint = AppStrings.SearchForJob,
                                   NoItemsHint = AppStrings.JobNotFound,
                                   IsNoItemsHintVisible = true,
                                   ListViewItemViewType = typeof (JobListStatusView),
                                   IsAddButtonVisible = true,
                               };

            // The search runs only when a callback is supplied, and the results are handed back
            // through that callback. Without a callback, nothing is searched.
            searchForJob.Search += async (s, e) =>
            {
                var callback = e.Callback;

                if (callback != null)
                {
                    var results = await ViewModel.SearchForJob(e.SearchText);
                    callback(results);
                }
            };
            // The search list is popped before AddNewJob runs, so the job search is closed before
            // a new job is started.
            searchForJob.AddButtonClick += (sender, args) =>
                                           {
                                               searchForJob.PopFromWorkspace();
                                               ViewModel.AddNewJob();
                                           };

            searchForJob.Bindings.Add("SelectedItem", ViewModel.ScheduleItem, "Job");
            searchForJob.Bindings.Add("IsEnabled", ViewModel, "JobIsEnabled");
            searchForJob.Bindings.Add("Hint", ViewModel, "JobHintText");

            section.Add(searchForJob);

            var jobTask = new ListPickList(Context, AppStrings.JobTask)
                          {
                              Hint = AppStrings.Optional,
                              AllowUnselect = true,
                              DisplayPath = "DisplayName",
                          };

            // Task choices come from the selected job, and the row's visibility is bound to
            // JobHasTasks. AllowUnselect lets the optional task be cleared again.
            jobTask.Bindings.Add("ItemsSource", ViewModel.ScheduleItem, "JobTasksFromJob");
            jobTask.Bindings.Add("SelectedItem", ViewModel.ScheduleItem, "JobTask");
            jobTask.Bindings.Add("IsVisible", ViewModel.ScheduleItem, "JobHasTasks");

            section.Add(jobTask);
        }

        private void SetupNoteSection(TableViewSection section)
        {
            // The notes can be changed only when the item is editable. They use a medium multiline
            // entry with the label above it.
            var notesInput = new ListLabelledEditText(Context, AppStrings.Notes)
                             {
                                 IsEnabled = ViewModel.CanEdit,
                                 IsMultiline = true,
                                 EntrySize = MultilineEntrySize.Medium,
                                 Orientation = Orientation.Vertical
                             };

            notesInput.Bindings.Add("Text", ViewModel.ScheduleItem, "Notes");

            section.Add(notesInput);
        }

        /// <summary>
        /// The reminder section has separate ticks for the customer mobile and the site mobile.
        /// Each row's visibility is bound to its own number check, and the whole section's
        /// visibility is bound to HasValidSMSNumbers.
        /// </summary>
        private void SetupSMSNotificationSection(TableView tableView)
        {
            var headerSection = new TableViewSection(Context, AppStrings.TextReminderTitle);

            var customerMobileListItem = new ListTickMessageView(Context)
                                         {
                                             DetailText = AppStrings.CustomerMobile,
                                             IsEnabled = AppContext.Current.StaffMember.Role.CanDispatchJobs
                                         };

            customerMobileListItem.Bindings.Add("IsChecked", ViewModel.ScheduleItem, "CustomerSMSEnabled");
            customerMobileListItem.Bindings.Add("TitleText", ViewModel.ScheduleItem, "JobCustomerMobileNumber");
            customerMobileListItem.Bindings.Add("IsVisible", ViewModel.ScheduleItem, "HasValidCustomerNumber");

            headerSection.Add(customerMobileListItem);

            var jobSiteMobileListItem = new ListTickMessageView(Context)
                                        {
                                            DetailText = AppStrings.SiteMobile,
                                            IsEnabled = AppContext.Current.StaffMember.Role.CanDispatchJobs
                                        };

            jobSiteMobileListItem.Bindings.Add("IsChecked", ViewModel.ScheduleItem, "SiteSMSEnabled");
            jobSiteMobileListItem.Bindings.Add("TitleText", ViewModel.ScheduleItem, "JobSiteMobileNumber");
            jobSiteMobileListItem.Bindings.Add("IsVisible", ViewModel.ScheduleItem, "HasValidSiteNumber");

            headerSection.Add(jobSiteMobileListItem);

            headerSection.Bindings.Add("IsVisible", ViewModel.ScheduleItem, "HasValidSMSNumbers");
            tableView.Sections.Add(headerSection);
        }

        /// <summary>
        /// The email notification section has ticks for the customer and site addresses, each
        /// visible only while its address has content, plus an optional message. The whole
        /// section's visibility is bound to HasPossibleNotificationEmails.
        /// </summary>
        private void SetupCustomerEmailNotificationSection(TableView tableView)
        {
            var headerSection = new TableViewSection(Context, AppStrings.CustomerEmailNotificationTitle);
            var customerEmailListItem = new ListTickMessageView(Context)
                                        {
                                            DetailText = AppStrings.CustomerEmail
                                        };

            // StringHasContentToBooleanTypeConverter maps an empty or missing address to false,
            // which hides the row.
            customerEmailListItem.Bindings.Add("IsVisible", ViewModel.ScheduleItem, "JobCustomerEmail", BindingMode.OneWay, new StringHasContentToBooleanTypeConverter());
            customerEmailListItem.Bindings.Add("IsChecked", ViewModel.ScheduleItem, "CustomerEmailNotified");
            customerEmailListItem.Bindings.Add("TitleText", ViewModel.ScheduleItem, "JobCustomerEmail");

            headerSection.Add(customerEmailListItem);

            var jobSiteEmailListItem = new ListTickMessageView(Context)
                                       {
                                           DetailText = AppStrings.JobSiteEmail
                                       };

            jobSiteEmailListItem.Bindings.Add("IsVisible", ViewModel.ScheduleItem, "JobSiteEmail", BindingMode.OneWay, new StringHasContentToBooleanTypeConverter());
            jobSiteEmailListItem.Bindings.Add("IsChecked", ViewModel.ScheduleItem, "SiteEmailNotified");
            jobSiteEmailListItem.Bindings.Add("TitleText", ViewModel.ScheduleItem, "JobSiteEmail");

            headerSection.Add(jobSiteEmailListItem);

            var optionalMessageCell = new ListLabelledEditText(Context, AppStrings.OptionalMessage)
                                      {
                                          IsMultiline = true,
                                          EntrySize = MultilineEntrySize.Medium,
                                          Orientation = Orientation.Vertical
                                      };

            optionalMessageCell.Bindings.Add("Text", ViewModel.ScheduleItem, "OptionalMessage");

            headerSection.Add(optionalMessageCell);

            headerSection.Bindings.Add("IsVisible", ViewModel.ScheduleItem, "HasPossibleNotificationEmails");

            tableView.Sections.Add(headerSection);
        }

        /// <summary>
        /// Subscribes to staff validation errors every time the screen is shown, and Dispose
        /// removes the handler.
        /// </summary>
        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            ViewModel.OnValidationStaffMemberErrors += HandleOnValidationStaffMemberErrors;

            base.OnShow();
        }
        /// <summary>
        /// An empty error collection is ignored. Otherwise each result's message becomes a string,
        /// and the whole list is handed to the staff cell in one call.
        /// </summary>
        public void HandleOnValidationStaffMemberErrors(object sender, System.Collections.Generic.ICollection<System.ComponentModel.DataAnnotations.ValidationResult> e)
        {
            if (!e.Any())
            {
                return;
            }

            var errors = e.Select(message => message.ErrorMessage.ToString()).ToList();
            _staffMember.SetDataErrors(errors);
        }

        /// <summary>
        /// Unsubscribing when disposing removes this view from the view model's event, so the view
        /// model no longer holds a reference to the view through the handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel.OnValidationStaffMemberErrors -= HandleOnValidationStaffMemberErrors;
            }

            base.Dispose(disposing);
        }
    }
}
