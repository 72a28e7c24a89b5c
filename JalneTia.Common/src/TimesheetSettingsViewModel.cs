/*
 * Exposes the shared system options entity for editing, together with pick lists for a
 * time-tracking method and a day of the week. Save validates the entity and submits it only when
 * dirty, closing the view on success. Cancel reverts any unsaved changes on the shared entity and
 * then closes.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    public class TimesheetSettingsViewModel : ViewModel
    {
        /// <summary>
        /// The tracking method is stored as a bool: false means start and end times, true means
        /// duration.
        /// </summary>
        private const bool StartEndTime = false;
        private const bool Duration = true;

        #region Overrides of ViewModel
        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey
        {
            get { return PageNavigationKey.Settings; }
        }
        #endregion

        /// <summary>
        /// A new list is built on each read, pairing each bool value with its display text.
        /// </summary>
        public List<PickListItem<bool>> TimeTrackMethods => new()
        {
            new PickListItem<bool>(StartEndTime, AppStrings.TimeTrackStartEnd),
            new PickListItem<bool>(Duration, AppStrings.TimeTrackDuration)
        };

        /// <summary>
        /// Day ids 1 to 7, each labelled by RecurringDayOfWeekId.GetDescriptionFromId; a new list
        /// is built on each read.
        /// </summary>
        public List<PickListItem> DaysOfTheWeek => new()
        {
            new PickListItem(1, RecurringDayOfWeekId.GetDescriptionFromId(1)),
            new PickListItem(2, RecurringDayOfWeekId.GetDescriptionFromId(2)),
            new PickListItem(3, RecurringDayOfWeekId.GetDescriptionFromId(3)),
            new PickListItem(4, RecurringDayOfWeekId.GetDescriptionFromId(4)),
            new PickListItem(5, RecurringDayOfWeekId.GetDescriptionFromId(5)),
            new PickListItem(6, RecurringDayOfWeekId.GetDescriptionFromId(6)),
            new PickListItem(7, RecurringDayOfWeekId.GetDescriptionFromId(7))
        };

        /// <summary>
        /// Captured from the app context when the view model is created, so edits change that
        /// shared entity until they are saved or reverted.
        /// </summary>
        private SystemOptionEntity _systemOptions = AppContext.Current.SystemOptions;
        public SystemOptionEntity SystemOptions
        {
            get { return _systemOptions; }
            set { SetProperty(ref _systemOptions, value); }
        }

        public ICommand CancelCommand { get; }
        public ICommand SaveCommand { get; }

        public TimesheetSettingsViewModel(IWorkspace workspace) : base(workspace)
        {
            CancelCommand = new Command(DismissView);
            SaveCommand = new Command(SaveChangesOnExitAsync);
        }

        private async void SaveChangesOnExitAsync()
        {
            // Save and Cancel both assume SystemOptions is set; a validation failure keeps the
            // view open.
            if (!Validator.Validate(SystemOptions))
            {
                return;
            }

            if (SystemOptions.IsDirty)
            {
                // If the submission returns false the view stays open and the entity keeps its
                // changes.
                if (await MellatraDomainContext.Default.SubmitChanges(
                    new List<Entity> { SystemOptions },
                    AppStrings.TimesheetSettingsSavingMessage)
                )
                {
                    CloseView(TransitionAnimation.Slide);
                }
            }
            else
            {
                CloseView(TransitionAnimation.Slide);
            }
        }

        public void DismissView()
        {
            // Discards edits made to the shared entity since it was last saved.
            MellatraDomainContext.Default.RevertEntity(SystemOptions);
            CloseView(TransitionAnimation.Slide);
        }
        
        public void LoadAndView() => OpenView(TransitionAnimation.Slide);
    }
}
