/*
 * Shows one job task as a form with name, description, due date, an optional staff row, a
 * completion flag, cost figures for users who can see reports, who entered and completed it, and a
 * delete button. Most inputs bind IsEnabled one-way to the parent job's CanUpdateTasks, but the
 * completion check box is set once from Job.CanUpdate. The toolbar depends on the task's
 * EntityState: a new task gets a cancel-or-remove button and Done, while an existing task gets
 * only Back. The staff row is added through AddStaffSection, and a feature toggle decides whether
 * sole traders see it.
 */
using System.Linq;
using Android.Content;

namespace JalneTia
{
    public class JobTaskDetailView : ToolBarTableView<JobTaskDetailViewModel>
    {
        #region Constructors
        public JobTaskDetailView(MainActivity mainActivity, JobTaskDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobTask;

            // A task in EntityState.New is not yet saved, so the user must either confirm it with
            // Done or abandon it through CancelAdd.
            if (ViewModel.JobTask.EntityState == EntityState.New)
            {
                // Both choices call CancelAdd, and ViewModel.IsNew only decides the look: a
                // standard Cancel button when true, or a grey Remove button when false.
                var cancelButton = ViewModel.IsNew ? new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.CancelAdd()) : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () => ViewModel.CancelAdd());
                toolBar.LeftView = cancelButton;

                var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
                toolBar.RightView = doneButton;
            }
            else
            {
                // An existing task gets only Back, which pops this view from the workspace without
                // calling the view model.
                var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
                toolBar.LeftView = backButton;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // These flags are read once while the form is built. isNew and canUpdateTasks decide
            // whether the Delete button exists, and canUpdateJob fixes the completion check box,
            // so later changes to them do not add or remove rows the way the IsEnabled bindings
            // update.
            bool isNew = ViewModel.JobTask.EntityState == EntityState.New;
            bool canUpdateTasks = ViewModel.JobTask.Job.CanUpdateTasks;
            bool canUpdateJob = ViewModel.JobTask.Job.CanUpdate;

            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            var nameListLabelledEditText = new ListLabelledEditText(Context, AppStrings.Name);
            nameListLabelledEditText.Hint = AppStrings.Required;
            // No binding mode is given for Text, unlike the OneWay IsEnabled binding added next to
            // it.
            nameListLabelledEditText.Bindings.Add("Text", ViewModel, "JobTask.DisplayName");
            nameListLabelledEditText.Bindings.Add("IsEnabled", ViewModel, "JobTask.Job.CanUpdateTasks", BindingMode.OneWay);
            section1.Add(nameListLabelledEditText);

            var descriptionListLabelledEditText = new ListLabelledEditText(Context, AppStrings.Description);
            descriptionListLabelledEditText.Hint = AppStrings.Optional;
            descriptionListLabelledEditText.IsMultiline = true;
            descriptionListLabelledEditText.EntrySize = MultilineEntrySize.VerySmall;
            descriptionListLabelledEditText.Orientation = Android.Widget.Orientation.Vertical;
            descriptionListLabelledEditText.Bindings.Add("Text", ViewModel, "JobTask.Description");
            descriptionListLabelledEditText.Bindings.Add("IsEnabled", ViewModel, "JobTask.Job.CanUpdateTasks", BindingMode.OneWay);
            section1.Add(descriptionListLabelledEditText);

            var dueDateListDatePicker = new ListDatePicker(Context, AppStrings.DueDate);
            dueDateListDatePicker.Hint = AppStrings.Optional;
            dueDateListDatePicker.Bindings.Add("Value", ViewModel, "JobTask.DueDate");
            dueDateListDatePicker.Bindings.Add("IsEnabled", ViewModel, "JobTask.Job.CanUpdateTasks", BindingMode.OneWay);
            section1.Add(dueDateListDatePicker);

            // In the first action, a sole trader sees the staff row only if some staff member on
            // the task is not the current user, so a sole trader whose task lists only themselves
            // gets no row. Users who are not sole traders always get the row there. The second
            // action adds the row with no condition.
            FeatureToggleHelper.IfFeatureEnabled(Feature.AssignJobTaskToMultipleStaff,
                () =>
                {
                    var userContext = AppContext.Current;

                    if (!ViewModel.IsSoleTrader || ViewModel.JobTask.JobTaskStaffMembers.Any(tsm => tsm.StaffMemberId != userContext.StaffMember.Id))
                        AddStaffSection(section1);
                },
                () => AddStaffSection(section1));

            var isCompletedFlipSwitchListContent = new ListLabelledCheckBox(Context, AppStrings.IsCompleted);
            // Set once from Job.CanUpdate and not bound, unlike the fields above that follow
            // CanUpdateTasks, so whether completion can be edited depends on a different job
            // right.
            isCompletedFlipSwitchListContent.IsEnabled = canUpdateJob;
            isCompletedFlipSwitchListContent.Bindings.Add("IsChecked", ViewModel, "JobTask.IsCompleted");
            section1.Add(isCompletedFlipSwitchListContent);

            var appContext = AppContext.Current;
            // Cost figures appear only for roles that can access reports, and only when the user
            // settings are not in customer mode.
            if (appContext.StaffMember.Role.CanAccessReports && !appContext.UserSettings.IsCustomerMode)
            {
                var estimatedListLabelledCurrencyEdit = new ListLabelledNumberEdit(Context, AppStrings.Estimated);
                // Estimated cost is the only cost figure that can be edited here. It rejects
                // negatives and keeps a zero visible instead of clearing the field.
                estimatedListLabelledCurrencyEdit.DecimalFormat = DecimalFormat.Currency;
                estimatedListLabelledCurrencyEdit.AllowNegatives = false;
                estimatedListLabelledCurrencyEdit.ClearWhenZero = false;
                estimatedListLabelledCurrencyEdit.Bindings.Add("Value", ViewModel, "JobTask.EstimatedCost");
                estimatedListLabelledCurrencyEdit.Bindings.Add("IsEnabled", ViewModel, "JobTask.Job.CanUpdateTasks", BindingMode.OneWay);
                section1.Add(estimatedListLabelledCurrencyEdit);

                // Actual, variance and gross profit rows are disabled and bound one-way, with
                // CurrencyToStringTypeConverter formatting each value as currency.
                var actualListLabelledTextView = new ListLabelledTextView(Context, AppStrings.Actual);
                actualListLabelledTextView.IsEnabled = false;
                actualListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.ActualCost", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                section1.Add(actualListLabelledTextView);

                var varianceListLabelledTextView = new ListLabelledTextView(Context, AppStrings.Variance);
                varianceListLabelledTextView.IsEnabled = false;
                // The Variance row shows the task's EstimatedCostRemaining.
                varianceListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.EstimatedCostRemaining", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                section1.Add(varianceListLabelledTextView);

                var grossProfitListLabelledTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit);
                grossProfitListLabelledTextView.IsEnabled = false;
                grossProfitListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.GrossProfit", BindingMode.OneWay,
                    new CurrencyToStringTypeConverter());
                section1.Add(grossProfitListLabelledTextView);
            }

            // The entered-by, entered-on, completed-by and completed-on rows are all disabled
            // through Enabled, and both dates are shown in short date format.
            var enteredByListLabelledTextView = new ListLabelledTextView(Context, AppStrings.EnteredBy);
            enteredByListLabelledTextView.Enabled = false;
            enteredByListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.CreatedBy");
            section1.Add(enteredByListLabelledTextView);

            var enteredOnDateListLabelledTextView = new ListLabelledTextView(Context, AppStrings.EnteredOn);
            enteredOnDateListLabelledTextView.Enabled = false;
            enteredOnDateListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.CreatedOn", BindingMode.OneWay,
                new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate));
            section1.Add(enteredOnDateListLabelledTextView);

            var completedByListLabelledTextView = new ListLabelledTextView(Context, AppStrings.CompletedBy);
            completedByListLabelledTextView.Enabled = false;
            completedByListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.CompletedBy");
            section1.Add(completedByListLabelledTextView);

            var completedOnListLabelledTextView = new ListLabelledTextView(Context, AppStrings.CompletedOn);
            completedOnListLabelledTextView.Enabled = false;
            completedOnListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.CompletedOn", BindingMode.OneWay,
                new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate));
            section1.Add(completedOnListLabelledTextView);

            // Delete is offered only for a saved task, and only if the job allowed task updates
            // when the form was built.
            if (!isNew && canUpdateTasks)
            {
                var deleteListButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
                section1.Add(deleteListButton);
            }
        }

        /// <summary>
        /// Adds a staff row that shows StaffCaption and binds IsEnabled to CanUpdateTasks. For
        /// dispatchers it also binds the right accessory, showing an arrow when CanUpdateTasks is
        /// true and Gone when it is false, and a tap opens staff selection. Other roles get a
        /// disabled row with no tap handler.
        /// </summary>
        private void AddStaffSection(TableViewSection section)
        {
            var staffListLabelledTextView = new ListLabelledTextView(Context, AppStrings.Staff);
            staffListLabelledTextView.Bindings.Add("Text", ViewModel, "JobTask.StaffCaption");
            staffListLabelledTextView.Bindings.Add("IsEnabled", ViewModel, "JobTask.Job.CanUpdateTasks", BindingMode.OneWay);
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                staffListLabelledTextView.Bindings.Add("RightItemAccessoryType", ViewModel, "JobTask.Job.CanUpdateTasks", BindingMode.OneWay,
                    new BooleanToListItemAccessoryTypeConverter(ListItemAccessoryType.Arrow, ListItemAccessoryType.Gone));
                staffListLabelledTextView.ItemClick += (s, e) => ViewModel.SelectStaff();
            }
            else
                staffListLabelledTextView.IsEnabled = false;
            section.Add(staffListLabelledTextView);
        }

        protected override void OnShow()
        {
            // The view model sends screen data before the base OnShow runs.
            ViewModel.SendScreenData();

            base.OnShow();
        }

        #endregion
    }
}
