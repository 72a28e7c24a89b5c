/*
 * Shows a scheduler screen inside a toolbar workspace, binding a SchedulerControl, an inbox view
 * and an empty-inbox placeholder to a SchedulerViewModel. InitializeToolBar builds phone or tablet
 * toolbar actions and a Day/Week (and optional Inbox) radio bar, which UpdateViewModeButtonsWidth
 * only installs as the toolbar title after a size change. InitializeContent creates the views and
 * sends the control's select, drag-drop and add events to view-model calls. Selection changes come
 * back from the view model and highlight the appointment after a delay. OnUnbind detaches the
 * constructor, FAB and control handlers and clears the control's appointments source.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using JalneTia.Common;

namespace JalneTia
{
    public class SchedulerView : ToolBarContentView<SchedulerViewModel>
    {
        private SchedulerControl _schedulerControl;
        private RadioBar _viewModeButtons;
        private SchedulerInboxView _inbox;
        private NoPendingAppointmentsView _noPendingAppointmentsView;

        /// <summary>
        /// The FAB needs both dispatch rights and the view model's ShouldShowFab flag. The phone
        /// toolbar checks the same flag to decide whether it needs its own Add button instead.
        /// </summary>
        protected override bool UseFloatingActionButton
        {
            get { return AppContext.Current.StaffMember.Role.CanDispatchJobs && ViewModel.ShouldShowFab; }
        }
        public SchedulerView(MainActivity mainActivity, SchedulerViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // Removed again in OnUnbind. Without that removal, the view model would keep a
            // reference to this view through the handler.
            ViewModel.SelectedAppointmentChanged += ViewModel_SelectedAppointmentChanged;
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // A back button appears only when the view model carries a job. Otherwise the left
            // side of the toolbar is left as the base class set it.
            if (ViewModel.Job != null)
            {
                var leftButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
                toolBar.LeftView = leftButton;
            }
            var canDispatch = AppContext.Current.StaffMember.Role.CanDispatchJobs;
            if (DeviceType == DeviceType.Phone)
            {
                var rightViews = new List<ToolBarButton>();

                if (canDispatch)
                {
                    // The phone toolbar shows Add only when the FAB is hidden, so there is never
                    // more than one add entry point.
                    if (!ViewModel.ShouldShowFab)
                    {
                        var addNewButton = new ToolBarButton(Context, SystemButtonType.Add, async () =>
                        {
                            await ViewModel.AddNewAsync();
                        });
                        rightViews.Add(addNewButton);
                    }
                    var filterStaffButton = new ToolBarButton(Context);
                    filterStaffButton.StyleTransparentButtonWithImage(Resource.Drawable.filter);
                    filterStaffButton.Click += (sender, args) => ViewModel.SelectStaff();
                    rightViews.Add(filterStaffButton);
                }

                toolBar.RightViews = rightViews.ToArray();
            }
            else
            {
                var actionsButton = new ToolBarButton(Context);
                actionsButton.StyleTransparentButtonWithImage(Resource.Drawable.actionsButton);
                // The tablet action sheet is rebuilt on every tap, so the filter entry reflects
                // the company profile and active staff at the moment of the tap.
                actionsButton.Click += (sender, args) =>
                {
                    var actions = new List<ActionSheetItem>();

                    // Filtering is offered only to dispatchers whose company is not a sole trader.
                    // The label includes connections when that feature toggle is on.
                    if (canDispatch && !CompanyProfileExtensions.IsSoleTrader(AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile, MellatraDomainContext.Default.ActiveStaffMembers))
                    {
                        var filterAction = new ActionSheetItem(FeatureToggleHelper.IsConnectionsEnabled() ? AppStrings.FilterStaffAndConnections : AppStrings.FilterStaff, ActionSheetButtonType.Default, ViewModel.SelectStaff);
                        actions.Add(filterAction);
                    }
                    var jumpToDateAction = new ActionSheetItem(AppStrings.JumpToDate, ActionSheetButtonType.Default, ShowDatePicker);
                    actions.Add(jumpToDateAction);
                    var jumpToTodayAction = new ActionSheetItem(AppStrings.JumpToToday, ActionSheetButtonType.Default, ShowToday);
                    actions.Add(jumpToTodayAction);
                    var cancelAction = new ActionSheetItem(AppStrings.Cancel, ActionSheetButtonType.Cancel, null);
                    actions.Add(cancelAction);
                    ServiceManager.UserInterfaceService.PresentActionSheet(null, actions);
                };
                toolBar.RightView = actionsButton;
                Bindings.Add(new Binding(ViewModel, "ActionsAreVisible", toolBar.RightView, "Visibility", BindingMode.OneWay, new BooleanToViewStatesConverter()));
            }

            // The radio bar is built here but is not placed in the toolbar until
            // UpdateViewModeButtonsWidth runs from OnSizeChanged.
            _viewModeButtons = new RadioBar(Context) {LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)};
            _viewModeButtons.AddButton(AppStrings.Day, null, SchedulerViewMode.Day);
            _viewModeButtons.AddButton(AppStrings.Week, null, SchedulerViewMode.Week);
            if (FeatureToggleHelper.IsConnectionsEnabled())
            {
                // The Inbox button starts with empty text because its caption comes entirely from
                // the InboxCaption binding.
                var inboxButton = _viewModeButtons.AddButton(string.Empty, null, SchedulerViewMode.Inbox);

                Bindings.Add(new Binding(ViewModel, "InboxCaption", inboxButton, "Text"));
            }
            // The scheduler control also binds ViewMode, so picking a button here changes the mode
            // the control displays.
            _viewModeButtons.Bindings.Add("SelectedValue", ViewModel, "ViewMode");
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var canDispatch = AppContext.Current.StaffMember.Role.CanDispatchJobs;
            // The options are converted to double hours, so a fractional setting becomes minutes;
            // for example, 8.5 gives 08:30.
            var dayStart = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayStart));
            var dayEnd = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayEnd));
            // The visible day is forced to span at least one hour. Start 9 and end 9 gives an end
            // of 10; start 17 and end 8 gives an end of 18.
            if (dayEnd - dayStart < TimeSpan.FromHours(1))
            {
                dayEnd = dayStart.Add(TimeSpan.FromHours(1));
            }
            _schedulerControl = new SchedulerControl(Context)
            {
                IsReadOnly = !canDispatch,
                DayStart = dayStart,
                DayEnd = dayEnd,
                AppointmentsSource = ViewModel.Appointments,
            };
            _schedulerControl.Bindings.Add("ViewMode", ViewModel, "ViewMode");
            _schedulerControl.Bindings.Add("CurrentDate", ViewModel, "CurrentDate");
            _schedulerControl.Bindings.Add("Visibility", ViewModel, "ScheduleIsVisible", BindingMode.OneWay, new BooleanToViewStatesConverter());
            _schedulerControl.AppointmentSelected += _schedulerControl_AppointmentSelected;
            _schedulerControl.AppointmentDragDropEnded += _schedulerControl_AppointmentDragDropEnded;
            _schedulerControl.AddNewAppointmentRequested += _schedulerControl_AddNewAppointmentRequested;

            // The inbox and the placeholder start Gone and are shown only by their bindings. They
            // are added after the scheduler, so they sit above it in the content holder.
            _inbox = new SchedulerInboxView(Context) { Visibility = ViewStates.Gone };
            _inbox.Bindings.Add("Visibility", ViewModel, "InboxIsVisible", BindingMode.OneWay, new BooleanToViewStatesConverter());
            _inbox.Bind(ViewModel);

            _noPendingAppointmentsView = new NoPendingAppointmentsView(Context) { Visibility = ViewStates.Gone, ViewSchedulerCommand = ViewModel.ViewSchedulerCommand };
            Bindings.Add(new Binding(ViewModel, "InboxEmptyViewIsVisible", _noPendingAppointmentsView, "Visibility", BindingMode.OneWay, new BooleanToViewStatesConverter()));

            contentHolder.SetContentView(_schedulerControl);
            contentHolder.AddView(_inbox);
            contentHolder.AddView(_noPendingAppointmentsView);
        }

        protected override void InitializeFab()
        {
            base.InitializeFab();
            FloatingActionButton.Click += FloatingActionButtonClicked;
        }

        private async void FloatingActionButtonClicked(object sender, EventArgs e)
        {
            // The button stays disabled while AddNewAsync runs, so repeated taps cannot start
            // several adds at once.
            FloatingActionButton.Enabled = false;
            await ViewModel.AddNewAsync();
            FloatingActionButton.Enabled = true;
        }

        private void ViewModel_SelectedAppointmentChanged(object sender, EventArgs e)
        {
            // SelectedAppointment is read when the 200 ms delay ends, not when the event fires. If
            // the selection changes again in between, the newer appointment is highlighted.
            DelayedTask.StartNew(task =>
            {
                _schedulerControl.HighlightAppointment(ViewModel.SelectedAppointment);
            }, TimeSpan.FromMilliseconds(200));
        }

        protected override void OnUnbind()
        {
            ViewModel.SelectedAppointmentChanged -= ViewModel_SelectedAppointmentChanged;
            FloatingActionButton.Click -= FloatingActionButtonClicked;
            // The appointments source is cleared before the control unbinds, so the control drops
            // its reference to the view model's appointment collection.
            _schedulerControl.AppointmentsSource = null;
            _schedulerControl.AppointmentSelected -= _schedulerControl_AppointmentSelected;
            _schedulerControl.AppointmentDragDropEnded -= _schedulerControl_AppointmentDragDropEnded;
            _schedulerControl.AddNewAppointmentRequested -= _schedulerControl_AddNewAppointmentRequested;
            _schedulerControl.Unbind();
            _viewModeButtons.Unbind();
            base.OnUnbind();
        }

        private void _schedulerControl_AddNewAppointmentRequested(object sender, AppointmentEventArgs e)
        {
            ViewModel.AddNew(e.Appointment);
        }

        private void _schedulerControl_AppointmentDragDropEnded(object sender, AppointmentEventArgs e)
        {
            // A direct cast is used, so only ScheduleItemEntity appointments are expected here;
            // any other type throws.
            var scheduleItem = (ScheduleItemEntity) e.Appointment;
            ViewModel.Save(scheduleItem);
        }

        private void _schedulerControl_AppointmentSelected(object sender, AppointmentEventArgs e)
        {
            // The two type checks are independent. An appointment that is neither type is ignored.
            if (e.Appointment is ScheduleItemEntity scheduleItem)
            {
                ViewModel.EditScheduleItem(scheduleItem);
            }
            if (e.Appointment is RecurringJobOccurrence recurringItem)
            {
                ViewModel.ViewRecurringJobOccurrence(recurringItem);
            }
        }

        private void UpdateViewModeButtonsWidth()
        {
            // Widths are in dips. A 600 dp view gives 300; a 400 dp view gives 250 with
            // connections enabled (room for the Inbox button) and 150 without.
            var width = Context.PixelsToDips(Width) > 500 ? 300 : FeatureToggleHelper.IsConnectionsEnabled() ? 250 : 150;
            _viewModeButtons.LayoutParameters.Width = Context.DipsToPixels(width);
            // Going through null means the toolbar receives the resized radio bar as a new title
            // view rather than the same value assigned again.
            ToolBar.TitleView = null;
            ToolBar.TitleView = _viewModeButtons;
        }

        void ShowDatePicker()
        {
            // The picker opens at the start of the visible range. Android months are zero-based,
            // hence Month - 1.
            var currentDateTime = _schedulerControl.VisibleRangeStart;
            DatePickerDialog dateDialog;
            // API 23 and below use a custom dialog style with a transparent window background;
            // newer versions use the overlay theme.
            if ((int)Build.VERSION.SdkInt <= 23)
            {
                dateDialog = new DatePickerDialog(Context, Resource.Style.CustomDatePickerDialog, OnDataSetChange, currentDateTime.Year, currentDateTime.Month - 1, currentDateTime.Day);
                dateDialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
            }
            else
            {
                dateDialog = new DatePickerDialog(Context, Resource.Style.CalendarOverlayTheme, OnDataSetChange, currentDateTime.Year, currentDateTime.Month - 1, currentDateTime.Day);
            }

            dateDialog.Show();

            ViewModel.SendAnalyticsEvent(new AnalyticsEvent()
            {
                Category = "Scheduler",
                Label = "JumpToDate",
                Action = "Click",
            });
        }

        private void OnDataSetChange(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // CurrentDate is bound to the scheduler control, so setting it moves the visible range
            // to the picked date.
            ViewModel.CurrentDate = e.Date;
        }

        void ShowToday()
        {
            // This moves the control itself rather than setting CurrentDate; the control's
            // CurrentDate binding is left to carry the change.
            _schedulerControl.MoveToToday();
            ViewModel.SendAnalyticsEvent(new AnalyticsEvent()
            {
                Category = "Scheduler",
                Label = "JumpToToday",
                Action = "Click",
            });
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // The width update is posted to the main thread. On the first size change it is also
            // what installs the radio bar as the toolbar title.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateViewModeButtonsWidth);
        }

        protected override void OnShow()
        {
            // Screen data is sent before the base show logic runs.
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
