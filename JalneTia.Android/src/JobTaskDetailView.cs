/*
 * Builds the screen for one job task: a toolbar that depends on whether the task is in the Added
 * state, and a table with a main section and a "more options" section. The rows bind straight to
 * the JobTask instance taken from the view model. Most editable rows bind IsEnabled one-way to the
 * job's CanUpdateTasks, so they follow changes live. The completed checkbox and the delete button
 * use values read once at build time. Staff picking needs the dispatch permission, and cost rows
 * need report access outside customer mode. The audit and completion rows are read-only.
 */
using System;
using Android.Views.InputMethods;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobTaskDetailView : ToolBarTableView<JobTaskDetailViewModel>
    {
        public JobTaskDetailView(MainActivity mainActivity, JobTaskDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobTask;

            // A task in the Added state gets a cancel-style button on the left and Done on the
            // right. Any other state gets only Back, which pops this view.
            if (this.ViewModel.JobTask.EntityState == EntityState.Added)
            {
                ToolBarButton saveItem;
                ToolBarButton cancelItem;

                // IsNew only picks the button's look, either a standard Cancel or a grey Remove.
                // Both buttons call CancelAdd.
                if (this.ViewModel.IsNew)
                {
                    cancelItem = new ToolBarButton(this.Context, SystemButtonType.Cancel, () =>
                    {
                        this.ViewModel.CancelAdd();
                    });
                }
                else
                {
                    cancelItem = new ToolBarButton(this.Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () =>
                    {
                        this.ViewModel.CancelAdd();
                    });
                }

                toolBar.LeftView = cancelItem;

                // return to views
                saveItem = new ToolBarButton(this.Context, SystemButtonType.Done, () =>
                {
                    this.ViewModel.Done();
                });
                toolBar.RightView = saveItem;
            }
            else
            {
                var backItem = new ToolBarButton(this.Context, SystemButtonType.Back, () =>
                {
                    // return to views
                    this.PopFromWorkspace(true);
                });
                toolBar.LeftView = backItem;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // These are snapshots taken at build time. taskCanUpdate gates only the delete button
            // and jobCanUpdate gates only the completed checkbox. The other editable rows bind to
            // CanUpdateTasks instead, so they follow it live.
            var isNew = this.ViewModel.JobTask.EntityState == EntityState.Added;
            var taskCanUpdate = this.ViewModel.JobTask.Job.CanUpdateTasks;
            var jobCanUpdate = this.ViewModel.JobTask.Job.CanUpdate;

            // table sections and items
            var section = new TableViewSection(this.Context);
            tableView.Sections.Add(section);

            var nameItem = new ListLabelledEditText(this.Context, AppStrings.Name);
            nameItem.Hint = AppStrings.Required;
            // The binding source is the JobTask instance held now, not a path through the view
            // model. Replacing the view model's JobTask later leaves this row on the old task.
            nameItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "DisplayName");
            nameItem.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTask.Job, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
            nameItem.SetAutomationId("DisplayName");
            section.Add(nameItem);

            var isCompletedItem = new ListLabelledCheckBox(this.Context, AppStrings.IsCompleted);
            // The checkbox follows the job's CanUpdate, not CanUpdateTasks. So on a job where
            // CanUpdate is true and CanUpdateTasks is false, the task can still be ticked while
            // its name is locked.
            isCompletedItem.IsEnabled = jobCanUpdate;
            isCompletedItem.LegacyBindings.Add("IsChecked", this.ViewModel.JobTask, "IsCompleted");
            isCompletedItem.SetAutomationId("IsCompleted");
            section.Add(isCompletedItem);

            // The staff row goes into this first section, straight after the checkbox.
            AddStaffSection(section);

            var section3 = new TableViewSection(this.Context, AppStrings.MoreOptions);
            tableView.Sections.Add(section3);

            var descriptionItem = new ListLabelledEditText(this.Context, AppStrings.Description);
            descriptionItem.Hint = AppStrings.Optional;
            descriptionItem.IsMultiline = true;
            descriptionItem.EntrySize = MultilineEntrySize.Large;
            descriptionItem.Orientation = Android.Widget.Orientation.Vertical;
            descriptionItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "Description");
            descriptionItem.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTask.Job, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
            descriptionItem.SetAutomationId("Description");
            section3.Add(descriptionItem);

            var dueDateItem = new ListDatePicker(this.Context, AppStrings.DueDate);
            dueDateItem.Hint = AppStrings.Optional;
            dueDateItem.LegacyBindings.Add("Value", this.ViewModel.JobTask, "DueDate");
            dueDateItem.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTask.Job, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
            dueDateItem.SetAutomationId("DueDate");
            section3.Add(dueDateItem);

            // Both conditions are checked together. A report user in customer mode sees none of
            // the four cost rows, unlike the product screen, which still shows sell price in that
            // mode.
            if (AppContext.Current.StaffMember.Role.CanAccessReports && !AppContext.Current.UserSettings.IsCustomerMode)
            {
                var estimatedItem = new ListLabelledNumberEdit(this.Context, AppStrings.Estimated);
                // The estimate is formatted as currency and cannot be negative.
                estimatedItem.DecimalFormat = DecimalFormat.Currency;
                estimatedItem.AllowNegatives = false;
                estimatedItem.ClearWhenZero = false;
                estimatedItem.LegacyBindings.Add("Value", this.ViewModel.JobTask, "EstimatedCost");
                estimatedItem.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTask.Job, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
                estimatedItem.SetAutomationId("EstimateCost");
                section3.Add(estimatedItem);

                var actualItem = new ListLabelledTextView(this.Context, AppStrings.Actual);
                actualItem.IsEnabled = false;
                actualItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "ActualCost", mode: LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                actualItem.SetAutomationId("ActualCost");
                section3.Add(actualItem);

                var varianceItem = new ListLabelledTextView(this.Context, AppStrings.Variance);
                varianceItem.IsEnabled = false;
                // The Variance row shows the task's EstimatedCostRemaining.
                varianceItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "EstimatedCostRemaining", mode: LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                varianceItem.SetAutomationId("Variance");
                section3.Add(varianceItem);

                var grossProfitItem = new ListLabelledTextView(this.Context, AppStrings.GrossProfit);
                grossProfitItem.IsEnabled = false;
                grossProfitItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "GrossProfit", mode: LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                grossProfitItem.SetAutomationId("GrossProfit");
                section3.Add(grossProfitItem);
            }

            var createdByItem = new ListLabelledTextView(this.Context, AppStrings.EnteredBy);
            createdByItem.Enabled = false; // Visually this now looks disabled. But stops event so can contiue to reference the changed event. 
            createdByItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "CreatedBy");
            createdByItem.SetAutomationId("CreatedBy");
            section3.Add(createdByItem);

            var createdOnItem = new ListLabelledTextView(this.Context, AppStrings.EnteredOn);
            createdOnItem.Enabled = false;
            createdOnItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "CreatedOn", mode: LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.DateWithTime));
            createdOnItem.SetAutomationId("CreatedOn");
            section3.Add(createdOnItem);

            var completedByItem = new ListLabelledTextView(this.Context, AppStrings.CompletedBy);
            completedByItem.Enabled = false;
            completedByItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "CompletedBy");
            // Both completion rows take their visibility from IsCompleted, so ticking or unticking
            // the checkbox shows or hides them at once.
            completedByItem.LegacyBindings.Add("IsVisible", this.ViewModel.JobTask, "IsCompleted");
            completedByItem.SetAutomationId("CompletedBy");
            section3.Add(completedByItem);

            var completedOnItem = new ListLabelledTextView(this.Context, AppStrings.CompletedOn);
            completedOnItem.Enabled = false;
            completedOnItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "CompletedOn", mode: LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.DateWithTime));
            completedOnItem.LegacyBindings.Add("IsVisible", this.ViewModel.JobTask, "IsCompleted");
            completedOnItem.SetAutomationId("CompletedOn");
            section3.Add(completedOnItem);

            // The delete button is added at the end of the options section. It appears only for a
            // task that is not in the Added state, on a job whose CanUpdateTasks was true at build
            // time.
            if (!isNew && taskCanUpdate)
            {
                var removeItem = new ListButton(this.Context, SystemButtonType.Delete, () =>
                {
                    this.ViewModel.Delete();
                });
                section3.Add(removeItem);
            }
        }

        /// <summary>
        /// Adds the staff row to the section it is given; it does not create a new section. The
        /// row's text comes from the task's StaffCaption.
        /// </summary>
        private void AddStaffSection(TableViewSection section)
        {
            var staffItem = new ListLabelledTextView(this.Context, AppStrings.Staff);
            staffItem.LegacyBindings.Add("Text", this.ViewModel.JobTask, "StaffCaption");
            staffItem.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTask.Job, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);

            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                // With dispatch permission, the arrow shows while CanUpdateTasks is true and is
                // gone while it is false. Tapping the row calls SelectStaff, and the IsEnabled
                // binding above tracks the same flag.
                staffItem.LegacyBindings.Add("RightItemAccessoryType", this.ViewModel.JobTask.Job, "CanUpdateTasks", mode: LegacyBindingMode.OneWay, converter: new BooleanToListItemAccessoryTypeConverter(ListItemAccessoryType.Arrow, ListItemAccessoryType.Gone));
                staffItem.SetAutomationId("Staff");
                staffItem.ItemClick += (s, e) =>
                {
                    this.ViewModel.SelectStaff();
                };
            }
            else
            {
                // Without dispatch permission the row gets no arrow binding and no click handler.
                staffItem.IsEnabled = false;
            }

            section.Add(staffItem);
        }
    }
}
