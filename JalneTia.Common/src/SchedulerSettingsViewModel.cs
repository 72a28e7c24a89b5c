/*
 * Edits the working day start and end held on the shared system options entity, in half-hour
 * steps. Each property setter writes a changed time straight to the entity as a double, so the
 * entity is already dirty when Save runs. Save validates and submits it only if dirty, closing on
 * success, while Cancel reverts it. Tapping start or end opens a selectable list of half-hour
 * times with the current value preselected. The end list is built from the current start, and a
 * chosen start that is not before the current end is rejected with an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    public class SchedulerSettingsViewModel : ViewModel
    {
        private DoubleTime _workingDayStart;
        private DoubleTime _workingDayEnd;

        /// <summary>
        /// Times are hours as doubles: 0.5 is one half-hour step, so 23.5 is the last start offered
        /// and 24 the last end.
        /// </summary>
        private const double TimeIncrement = 0.5;
        private const double LatestStartTime = 23.5;
        private const double LatestEndTime = 24;

        #region Overrides of ViewModel
        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey
        {
            get { return PageNavigationKey.Settings; }
        }
        #endregion

        private static SystemOptionEntity SystemOptions => AppContext.Current.SystemOptions;

        public DoubleTime WorkingDayStart
        {
            get { return _workingDayStart; }
            set
            {
                // SetProperty returns true only when the value changed; with no system options
                // only the backing field is updated.
                if (SetProperty(ref _workingDayStart, value) && SystemOptions != null)
                {
                    SystemOptions.WorkingDayStart = _workingDayStart.TimeAsDouble;
                }
            }
        }

        public DoubleTime WorkingDayEnd
        {
            get { return _workingDayEnd; }
            set
            {
                if (SetProperty(ref _workingDayEnd, value) && SystemOptions != null)
                {
                    SystemOptions.WorkingDayEnd = _workingDayEnd.TimeAsDouble;
                }
            }
        }

        public ICommand CancelCommand { get; }
        public ICommand SaveCommand { get; }

        public SchedulerSettingsViewModel(IWorkspace workspace) : base(workspace)
        {
            // Without system options the fields are left unset.
            if (SystemOptions != null)
            {
                _workingDayStart = new DoubleTime(SystemOptions.WorkingDayStart);
                _workingDayEnd = new DoubleTime(SystemOptions.WorkingDayEnd);
            }
            CancelCommand = new Command(DismissView);
            SaveCommand = new Command(SaveChangesOnExitAsync);
        }

        private async void SaveChangesOnExitAsync()
        {
            // A validation failure leaves the view open with its edits.
            if (SystemOptions != null && !Validator.Validate(SystemOptions))
            {
                return;
            }

            if (SystemOptions != null && SystemOptions.IsDirty)
            {
                // If the submission returns false the view stays open and the entity keeps its
                // changes.
                if (await MellatraDomainContext.Default.SubmitChanges(new List<Entity> { SystemOptions },
                    AppStrings.SchedulerSettingsSavingMessage))
                {
                    CloseView(TransitionAnimation.Slide);
                }
            }
            else
            {
                // Also reached when there are no system options, so the view closes without
                // saving.
                CloseView(TransitionAnimation.Slide);
            }
        }

        public void DismissView()
        {
            // Undoes the values the property setters already wrote to the shared entity.
            MellatraDomainContext.Default.RevertEntity(SystemOptions);
            CloseView(TransitionAnimation.Slide);
        }

        public void OnWorkingDayStartTapped()
        {
            // The stored time is rounded down to the half-hour grid so it can match a list entry,
            // e.g. 8.75 becomes 8.5; with no match the first entry, 0, is preselected.
            var workDayStartTime = NearestValidTimeInterval(WorkingDayStart.TimeAsDouble);
            var workDayStartTimes = GetWorkDayStartTimes();
            new SelectableListViewModel(Workspace)
            {
                Caption = AppStrings.SchedulerSettingsWorkdayStart,
                DisplayNameReference = "TimeCaption"
            }.SelectItem(workDayStartTimes, new List<Entity> { workDayStartTimes.FirstOrDefault(e => e.TimeAsDouble == workDayStartTime) ?? workDayStartTimes.First() }, async items =>
            {
                if (items.FirstOrDefault() is not DoubleTime doubleTime)
                {
                    return;
                }

                // The comparison is strict, so a start equal to the end is rejected, e.g. end 17
                // and chosen start 17 shows the alert and leaves both values unchanged.
                if (doubleTime.TimeAsDouble < WorkingDayEnd.TimeAsDouble)
                {
                    WorkingDayStart = doubleTime;
                }
                else
                {
                    await AlertAsync(null, AppStrings.SchedulerSettingsWorkdayError);
                }
            });
        }

        public void OnWorkingDayEndTapped()
        {
            // This callback needs no ordering check because GetWorkDayEndTimes only lists times
            // after the current start.
            var workDayEndTime = NearestValidTimeInterval(WorkingDayEnd.TimeAsDouble);
            var workDayEndTimes = GetWorkDayEndTimes();
            new SelectableListViewModel(Workspace)
            {
                Caption = AppStrings.SchedulerSettingsWorkdayEnd,
                DisplayNameReference = "TimeCaption"
            }.SelectItem(workDayEndTimes, new List<Entity> { workDayEndTimes.FirstOrDefault(e => e.TimeAsDouble == workDayEndTime) ?? workDayEndTimes.First() }, items =>
            {
                if (items.FirstOrDefault() is DoubleTime doubleTime)
                {
                    WorkingDayEnd = doubleTime;
                }
            });
        }

        public void LoadAndView() => OpenView(TransitionAnimation.Slide);

        private List<DoubleTime> GetWorkDayStartTimes() => GetTimeIntervals(0, LatestStartTime);

        private List<DoubleTime> GetWorkDayEndTimes()
        {
            // E.g. a start of 9 gives 9.5, 10, … 24, thirty entries; a start of 23.5 gives only
            // 24.
            var startTime = NearestValidTimeInterval(WorkingDayStart.TimeAsDouble) + TimeIncrement;
            const double endTime = LatestEndTime;
            var timeIntervals = GetTimeIntervals(startTime, endTime);
            return timeIntervals;
        }

        private List<DoubleTime> GetTimeIntervals(double startTime, double endTime)
        {
            var timeIntervals = new List<DoubleTime>();
            // The end bound is inclusive, and 0.5 is exact in binary, so repeated addition lands
            // exactly on 23.5 and 24; 0 to 23.5 yields 48 entries.
            for (var hour = startTime; hour <= endTime; hour += TimeIncrement)
            {
                timeIntervals.Add(new DoubleTime(hour));
            }

            return timeIntervals;
        }

        private double NearestValidTimeInterval(double value)
        {
            // Values already on the half-hour grid pass through unchanged; others are floored,
            // e.g. 9.2 becomes Math.Floor(18.4) / 2 = 9.
            if (value % TimeIncrement != 0)
            {
                value = (Math.Floor(value * 2) / 2);
            }

            return value;
        }
    }
}
