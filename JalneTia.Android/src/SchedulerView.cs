/*
 * Hosts the scheduler screen: a toolbar with view-mode radio buttons and role-dependent actions,
 * above three stacked panels (calendar control, pending-response inbox, empty-inbox placeholder).
 * The panels' visibility, loading spinners, view mode and current date are driven by bindings to
 * SchedulerViewModel. Calendar events (selection, drag-drop, new-appointment requests) are
 * forwarded to view-model methods. The view model's SelectedAppointmentChanged event flows back to
 * highlight an appointment, but only once the view has been shown. OnUnbind detaches the named
 * handlers attached in the constructor, InitializeContent and InitializeFab, and unbinds the child
 * controls.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Mindscape.Raygun4Net.Breadcrumbs;
using System;
using System.Collections.Generic;
using Mellatra.Core.Extensions;
using Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia
{
    public class SchedulerView : ToolBarContentView<SchedulerViewModel>
    {
        #region fields

        /// <summary>
        /// Set in InitializeServices. The toolbar setup, the action sheet and the title width
        /// calculation all read it.
        /// </summary>
        private IFeatureAccessService _featureAccessService;

        private SchedulerControl _schedulerControl;
        private RadioBar _viewModeButtons;
        private SchedulerInboxView _inbox;
        private NoPendingAppointmentsView _noPendingAppointmentsView;
        /// <summary>
        /// Set only in OnShow and never cleared, so HighlightSelectedAppointment does nothing until
        /// the screen has appeared once.
        /// </summary>
        private bool _viewAppeared;

        #endregion

        #region properties

        /// <summary>
        /// The FAB shows only for roles that can dispatch jobs and only when the view model asks
        /// for it. On phones, dispatchers get a toolbar Add button instead when ShouldShowFab is
        /// false.
        /// </summary>
        protected override bool UseFloatingActionButton
        {
            get
            {
                return AppContext.Current.StaffMember.Role.CanDispatchJobs && ViewModel.ShouldShowFab;
            }
        }

        #endregion

        #region constructor

        public SchedulerView(MainActivity mainActivity, SchedulerViewModel viewModel) : base(mainActivity, viewModel)
        {
            // Subscribed at construction. OnUnbind removes it so the view model no longer holds a
            // reference to this view.
            ViewModel.SelectedAppointmentChanged += ViewModel_SelectedAppointmentChanged;
        }

        #endregion

        #region protected methods

        protected override void InitializeServices()
        {
            base.InitializeServices();
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // A Back button is added only when the scheduler is opened for a job. For a modal
            // scheduler the Cancel assignment at the end of this method replaces it, because that
            // assignment runs last.
            if (ViewModel.Job != null)
            {
                var leftButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
                toolBar.LeftView = leftButton;
            }

            var canDispatch = AppContext.Current.StaffMember.Role.CanDispatchJobs;
            // Phones get separate icon buttons. Other devices get one menu button that opens an
            // action sheet with the staff and calendar options plus jump-to-date, jump-to-today
            // and help.
            if (DeviceType == DeviceType.Phone)
            {
                var buttons = new List<ToolBarButton>();
                if (canDispatch)
                { 
                    if (!ViewModel.ShouldShowFab)
                    {
                        var addButton = new ToolBarButton(Context, SystemButtonType.Add, async () => await ViewModel.AddNewAsync());
                        buttons.Add(addButton);
                    }

                    // Staff selection is withheld from freemium companies, both here and in the
                    // action sheet.
                    if (!AppContext.Current.CompanyInfo.IsFreemium())
                    {
                        var staffButton = new ToolBarButton(Context);
                        staffButton.StyleTransparentButtonWithImage(Resource.Drawable.ic_person_black_24dp);
                        staffButton.Click += (sender, args) => ViewModel.SelectStaff();
                        buttons.Add(staffButton);
                    }
                }

                if (ViewModel.IsCalendarIntegrationActive)
                { 
                    var externalEventsButton = new ToolBarButton(Context);

                    // This local function is called once to set the initial icon, and again after
                    // every toggle so the icon matches the new ShowExternalEvents value.
                    void SetExternalEventsButton()
                    {
                        externalEventsButton.StyleTransparentButtonWithBitmapDrawable(
                            ViewModel.ShowExternalEvents ? 
                                Resource.Drawable.ic_cal_shown_white_24dp.ToBitmapDrawable(context: Context) : 
                                Resource.Drawable.ic_cal_hidden_white_24dp.ToBitmapDrawable(context: Context)
                        );
                    }

                    SetExternalEventsButton();
                    externalEventsButton.Click += (sender, args) =>
                    {
                        ViewModel.ToggleExternalEvents();
                        SetExternalEventsButton();
                    };

                    buttons.Add(externalEventsButton);
                }

                toolBar.RightViews = buttons.ToArray();
            }
            else
            {
                var rightButton = new ToolBarButton(Context);
                rightButton.StyleTransparentButtonWithImage(Resource.Drawable.ic_menu_white_24dp);
                rightButton.Click += (sender, args) =>
                {
                    // The sheet is rebuilt on every tap, so state-dependent labels such as show or
                    // hide external calendars reflect the current state.
                    var actionSheetItems = new ActionSheetItems(ViewModel.Workspace);

                    if (canDispatch && !AppContext.Current.CompanyInfo.IsFreemium())
                    {
                        // When connection scheduling is available the label also names
                        // connections. Either way the item runs SelectStaff.
                        actionSheetItems.Add((_featureAccessService.IsConnectionSchedulingAvailable()) ? AppStrings.FilterStaffAndConnections : AppStrings.FilterStaff, ViewModel.SelectStaff);
                    }

                    if (ViewModel.IsCalendarIntegrationActive)
                    {
                        actionSheetItems.Add((ViewModel.ShowExternalEvents) ? AppStrings.HideExternalCalendars : AppStrings.ShowExternalCalendars, ViewModel.ToggleExternalEvents);
                    }

                    actionSheetItems.Add(AppStrings.JumpToDate, ShowDatePicker);
                    actionSheetItems.Add(AppStrings.JumpToToday, ShowToday);

                    actionSheetItems.AddHelp(ViewModel.ScreenName);

                    actionSheetItems.PresentActionSheet();
                };

                toolBar.RightView = rightButton;

                // Only this non-phone menu button is hidden when ActionsAreVisible is false; the
                // phone buttons have no such binding.
                LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.ActionsAreVisible), toolBar.RightView,
                    nameof(toolBar.RightView.Visibility), LegacyBindingMode.OneWay, new BooleanToViewStatesConverter()));
            }

            // TitleView
            _viewModeButtons = new RadioBar(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            _viewModeButtons.AddButton(AppStrings.Day, null, SchedulerViewMode.Day);
            _viewModeButtons.AddButton(AppStrings.Week, null, SchedulerViewMode.Week);

            // The Inbox mode exists only when connections are available. Its caption is bound to
            // InboxCaption, so the button starts with empty text.
            if (_featureAccessService.IsConnectionsAvailable())
            {
                var inboxButton = _viewModeButtons.AddButton(string.Empty, null, SchedulerViewMode.Inbox);
                LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.InboxCaption), inboxButton, nameof(inboxButton.Text)));
            }
            
            // The selected radio value is bound to ViewModel.ViewMode, the same property the
            // scheduler control's ViewMode is bound to in InitializeContent.
            _viewModeButtons.LegacyBindings.Add(nameof(_viewModeButtons.SelectedValue), ViewModel, nameof(ViewModel.ViewMode));

            if (ViewModel.IsModal)
            {
                toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.CloseView());
            }
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var canDispatch = AppContext.Current.StaffMember.Role.CanDispatchJobs;

            // Staff who cannot dispatch get a read-only calendar.
            _schedulerControl = new SchedulerControl(Context)
            {
                IsReadOnly = !canDispatch,
                AppointmentsSource = ViewModel.Appointments
            };

            // This call and the one in OnShow both read the working-hours options, so the calendar
            // picks up values that changed while the screen was away.
            SetSchedulerDayInterval();

            // The pull gesture is disabled on the schedule panel. Its Refreshing state is still
            // driven by IsLoading to show loading.
            var scheduleContentView = new SwipeRefreshLayout(Context) { Enabled = false };
            scheduleContentView.AddView(_schedulerControl);

            LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.ScheduleIsVisible), scheduleContentView, nameof(scheduleContentView.Visibility),
                LegacyBindingMode.OneWay, new BooleanToViewStatesConverter()));
            LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.IsLoading), scheduleContentView, nameof(scheduleContentView.Refreshing), LegacyBindingMode.OneWay));

            _schedulerControl.LegacyBindings.Add(nameof(_schedulerControl.ViewMode), ViewModel, nameof(ViewModel.ViewMode));
            _schedulerControl.LegacyBindings.Add(nameof(_schedulerControl.CurrentDate), ViewModel, nameof(ViewModel.CurrentDate));
            _schedulerControl.AppointmentSelected += _schedulerControl_AppointmentSelected;
            _schedulerControl.AppointmentDragDropEnded += _schedulerControl_AppointmentDragDropEnded;
            _schedulerControl.AddNewAppointmentRequested += _schedulerControl_AddNewAppointmentRequested;

            _inbox = new SchedulerInboxView(Context);
            // The inbox and empty-inbox panels start Gone and are shown only through their
            // visibility bindings. Unlike the schedule panel, pulling either one calls
            // LoadDefaultData.
            var inboxContentView = new SwipeRefreshLayout(Context) { Visibility = ViewStates.Gone };
            inboxContentView.AddView(_inbox);
            inboxContentView.Refresh += (s, e) => ViewModel.LoadDefaultData();
            LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.InboxIsVisible), inboxContentView, nameof(inboxContentView.Visibility),
                LegacyBindingMode.OneWay, new BooleanToViewStatesConverter()));
            LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.IsLoading), inboxContentView, nameof(inboxContentView.Refreshing), LegacyBindingMode.OneWay));

            // Binds the inbox section to the same view model, so inbox clicks also go to
            // EditScheduleItem.
            _inbox.Bind(ViewModel);

            _noPendingAppointmentsView = new NoPendingAppointmentsView(Context)
            {
                ViewSchedulerCommand = ViewModel.ViewSchedulerCommand
            };

            var inboxEmptyViewContentView = new SwipeRefreshLayout(Context) { Visibility = ViewStates.Gone };
            inboxEmptyViewContentView.AddView(_noPendingAppointmentsView);
            inboxEmptyViewContentView.Refresh += (s, e) => ViewModel.LoadDefaultData();
            LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.InboxEmptyViewIsVisible), inboxEmptyViewContentView, nameof(inboxEmptyViewContentView.Visibility),
                LegacyBindingMode.OneWay, new BooleanToViewStatesConverter()));
            LegacyBindings.Add(new LegacyBinding(ViewModel, nameof(ViewModel.IsLoading), inboxEmptyViewContentView, nameof(inboxEmptyViewContentView.Refreshing), LegacyBindingMode.OneWay));

            // The schedule panel becomes the main content and the two inbox panels are added
            // beside it. Which panel is visible is left entirely to the three visibility bindings.
            contentHolder.SetContentView(scheduleContentView);
            contentHolder.AddView(inboxContentView);
            contentHolder.AddView(inboxEmptyViewContentView);
        }

        /// <summary>
        /// Converts the working-day options to hour offsets; for example, 7.5 and 17 become 07:30
        /// and 17:00. If the span is under one hour (say start 9, end 8), the end is forced to
        /// start plus one hour, 10:00, so the control always gets at least an hour. It returns
        /// early when called before InitializeContent has created the control.
        /// </summary>
        private void SetSchedulerDayInterval()
        {
            if (_schedulerControl == null)
            {
                return;
            }

            var minStart = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayStart));
            var maxEnd = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayEnd));

            if ((maxEnd - minStart).TotalHours < 1)
            {
                maxEnd = minStart.Add(new TimeSpan(1, 0, 0));
            }

            _schedulerControl.DayStart = minStart;
            _schedulerControl.DayEnd = maxEnd;
        }
        protected override void InitializeFab()
        {
            base.InitializeFab();

            FloatingActionButton.Click += FloatingActionButtonClicked;
        }

        /// <summary>
        /// The button is disabled while AddNewAsync runs so that repeated taps cannot start
        /// overlapping adds.
        /// </summary>
        private async void FloatingActionButtonClicked(object sender, EventArgs e)
        {
            FloatingActionButton.Enabled = false;
            await ViewModel.AddNewAsync();
            FloatingActionButton.Enabled = true;
        }

        /// <summary>
        /// Clears AppointmentsSource and removes the handlers so the control stops referencing the
        /// view model's collection and this view. It then unbinds both child controls before the
        /// base unbind runs.
        /// </summary>
        protected override void OnUnbind()
        {
            ViewModel.SelectedAppointmentChanged -= ViewModel_SelectedAppointmentChanged;
            FloatingActionButton.Click -= FloatingActionButtonClicked;

            _schedulerControl.AppointmentsSource = null;
            _schedulerControl.AppointmentSelected -= _schedulerControl_AppointmentSelected;
            _schedulerControl.AppointmentDragDropEnded -= _schedulerControl_AppointmentDragDropEnded;
            _schedulerControl.AddNewAppointmentRequested -= _schedulerControl_AddNewAppointmentRequested;

            _schedulerControl.Unbind();
            _viewModeButtons.Unbind();

            base.OnUnbind();
        }

        #endregion

        #region event handlers

        private void _schedulerControl_AddNewAppointmentRequested(object sender, AppointmentEventArgs e)
        {
            // The appointment supplied by the control goes straight to the synchronous AddNew,
            // unlike the FAB and the phone Add button, which call AddNewAsync.
            ViewModel.AddNew(e.Appointment);
        }

        private void _schedulerControl_AppointmentDragDropEnded(object sender, AppointmentEventArgs e)
        {
            // A moved item is saved as soon as the drag ends. The cast assumes only
            // ScheduleItemEntity appointments can be dragged.
            var scheduleAppointment = (ScheduleItemEntity)e.Appointment;
            ViewModel.Save(scheduleAppointment);
        }

        private void _schedulerControl_AppointmentSelected(object sender, AppointmentEventArgs e)
        {
            // The selection is recorded both as a Raygun breadcrumb and in the user action log
            // before it is routed.
            RaygunBreadcrumbs.Record(new RaygunClickBreadcrumb(ViewModel.ScreenName, "AppointmentSelected"));
            UserActionLog.Instance.LogAction(UserAction.Create(ViewModel.ScreenName, "AppointmentSelected"));

            // Schedule items open for editing and recurring job occurrences open for viewing. Any
            // other appointment type is only logged.
            if (e.Appointment is ScheduleItemEntity scheduleItemEntity)
            {
                ViewModel.EditScheduleItem(scheduleItemEntity);
            }

            if (e.Appointment is RecurringJobOccurrence recurringJobOccurrence)
            {
                ViewModel.ViewRecurringJobOccurrence(recurringJobOccurrence);
            }
        }

        #endregion

        #region private methods

        private void UpdateViewModeButtonsWidth()
        {
            // Widths are in dips. A view wider than 500 dips gets 300. A narrower view gets 250
            // when the Inbox button exists and 150 otherwise; for example, a 400-dip view with
            // connections gives 250, which is then converted to pixels.
            var dalculatedViewWidth = ContextExtensions.PixelsToDips(Context, Width) > 500 ? 300 : _featureAccessService.IsConnectionsAvailable() ? 250 : 150;
            _viewModeButtons.LayoutParameters.Width = ContextExtensions.DipsToPixels(Context, dalculatedViewWidth);
            ToolBar.TitleView = null;
            ToolBar.TitleView = _viewModeButtons;
        }

        private void ShowDatePicker()
        {
            var date = _schedulerControl.VisibleRangeStart;
            // Android's DatePickerDialog takes a zero-based month; for example, March (3) is
            // passed as 2. The dialog opens on the first visible day.
            new DatePickerDialog(Context, Resource.Style.DatePickerDialogTheme, OnDataSetChange, date.Year, date.Month - 1, date.Day).Show();

            ViewModel.SendAnalyticsEvent(new AnalyticsEvent
            {
                Category = "Scheduler",
                Label = "JumpToDate",
                Action = "Click"
            });
        }

        private void OnDataSetChange(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Sets CurrentDate, which the scheduler control's CurrentDate is bound to.
            ViewModel.CurrentDate = e.Date;
        }

        private void ShowToday()
        {
            // Unlike jump-to-date, this moves the control directly and does not set
            // ViewModel.CurrentDate.
            _schedulerControl.MoveToToday();

            ViewModel.SendAnalyticsEvent(new AnalyticsEvent
            {
                Category = "Scheduler",
                Label = "JumpToToday",
                Action = "Click"
            });
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // The width update is posted to the main thread so that it runs after this size
            // callback returns and reads the new Width.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateViewModeButtonsWidth);
        }

        protected override void OnShow()
        {
            // Must be set before HighlightSelectedAppointment runs, because that method returns
            // early while this flag is false.
            _viewAppeared = true;

            SetSchedulerDayInterval();

            HighlightSelectedAppointment();

            base.OnShow();
        }

        private void ViewModel_SelectedAppointmentChanged(object sender, EventArgs e)
        {
            HighlightSelectedAppointment();
        }

        private void HighlightSelectedAppointment()
        {
            // Does nothing when no appointment is selected or before the first OnShow. A selection
            // made before the screen appeared is highlighted by the call in OnShow.
            if (ViewModel.SelectedAppointment == null || !_viewAppeared)
            {
                return;
            }

            // Highlighting runs after a 200 ms delay. SelectedAppointment is read when the delay
            // ends, not when the task is started.
            DelayedTask.StartNew(task =>
            {
                _schedulerControl.HighlightAppointment(ViewModel.SelectedAppointment, true, true);
            }, TimeSpan.FromMilliseconds(200), true);
        }

        #endregion
    }
}
