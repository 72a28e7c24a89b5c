/*
 * Edit screen for one task of a job template, built once from the view model's JobTemplateTask.
 * The toolbar's left button depends on whether the task is in the Added state and whether the view
 * model flags it as new. The table holds two-way bound entry rows whose enabled state follows the
 * template's CanUpdateTasks. Read-only cost rows appear only for staff with report access outside
 * customer mode. A delete section appears for tasks not in the Added state. Each time the screen
 * is shown, it first sends screen data through the view model.
 */
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class JobTemplateTaskDetailView : ToolBarTableView<JobTemplateTaskDetailViewModel>
    {
        public JobTemplateTaskDetailView(MainActivity mainActivity, JobTemplateTaskDetailViewModel viewModel)
			: base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobTask;
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
            // Three cases. An Added task that IsNew gets a Cancel button calling CancelAdd. An
            // Added task not flagged new gets a grey Remove button that also calls CancelAdd. Any
            // other state gets a Cancel button calling Cancel.
            toolBar.LeftView = ViewModel.JobTemplateTask.EntityState == EntityState.Added
                                   ? ViewModel.IsNew
                                         ? (View)new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd)
                                         : (View)new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, ViewModel.CancelAdd)
                                   : new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        protected override void InitializeTableView(TableView tableView)
        {
	        var generalSection = new TableViewSection(Context);
            tableView.Sections.Add(generalSection);

            var nameEntry = new ListLabelledEditText(Context, AppStrings.Name)
            {
                Hint = AppStrings.Required
            };
            // Each editable row also binds IsEnabled to the template's CanUpdateTasks, so the
            // whole form locks when the template disallows task edits.
            nameEntry.Bindings.Add("Text", ViewModel.JobTemplateTask, "DisplayName", BindingMode.TwoWay);
            nameEntry.Bindings.Add("IsEnabled", ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", BindingMode.OneWay);
            generalSection.Add(nameEntry);

            var descriptionEntry = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Optional,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Default,
                Orientation = Orientation.Vertical
            };
            descriptionEntry.Bindings.Add("Text", ViewModel.JobTemplateTask, "Description", BindingMode.TwoWay);
            descriptionEntry.Bindings.Add("IsEnabled", ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", BindingMode.OneWay);
            generalSection.Add(descriptionEntry);

            var staffMemberText = new ListLabelledTextView(Context, AppStrings.Staff);
            staffMemberText.Bindings.Add("Text", ViewModel.JobTemplateTask, "StaffCaption", BindingMode.TwoWay);
            staffMemberText.Bindings.Add("IsEnabled", ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", BindingMode.OneWay);
            // Only roles that can dispatch jobs may pick staff. For them, the arrow accessory
            // shows while CanUpdateTasks is true and is Gone otherwise, and a tap opens staff
            // selection. Other roles get a disabled row with no click handler.
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                staffMemberText.Bindings.Add(
                    "RightItemAccessoryType",
                    ViewModel.JobTemplateTask.JobTemplate,
                    "CanUpdateTasks",
                    BindingMode.OneWay,
                    new BooleanToListItemAccessoryTypeConverter(ListItemAccessoryType.Arrow, ListItemAccessoryType.Gone));

                staffMemberText.ItemClick += (s, e) => ViewModel.SelectStaff();
            }
            else
            {
                staffMemberText.IsEnabled = false;
            }
            generalSection.Add(staffMemberText);

            // Whole days only: zero decimals, no negatives, and a zero stays visible rather than
            // being cleared.
            var daysEntry = new ListLabelledNumberEdit(Context, AppStrings.JobTemplateTaskDaysTilDue)
            {
                AllowNegatives = false,
                ClearWhenZero = false,
                DecimalFormat = new DecimalFormat(0)
            };
            // DueDateDays is an integer, so the converter maps it to and from the decimal Value
            // the number edit works with.
            daysEntry.Bindings.Add("Value", ViewModel.JobTemplateTask, "DueDateDays", BindingMode.TwoWay, new IntegerToDecimalTypeConverter());
            daysEntry.Bindings.Add("IsEnabled", ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", BindingMode.OneWay);
            generalSection.Add(daysEntry);

            // Cost rows need both report access for the role and customer mode switched off; of
            // these rows, only the estimate is editable.
            if (AppContext.Current.StaffMember.Role.CanAccessReports &&
                !AppContext.Current.UserSettings.IsCustomerMode)
            {
                var estimateEntry = new ListLabelledNumberEdit(Context, AppStrings.Estimated)
                {
                    DecimalFormat = DecimalFormat.Currency,
                    AllowNegatives = false,
                    ClearWhenZero = false
                };
                estimateEntry.Bindings.Add("Value", ViewModel.JobTemplateTask, "EstimatedCost", BindingMode.TwoWay);
                estimateEntry.Bindings.Add("IsEnabled", ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", BindingMode.OneWay);
                generalSection.Add(estimateEntry);

                // Actual, variance and gross profit are disabled, one-way rows formatted as
                // currency.
                var actualText = new ListLabelledTextView(Context, AppStrings.Actual)
                {
                    IsEnabled = false
                };
                actualText.Bindings.Add("Text", ViewModel.JobTemplateTask, "ActualCost", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                generalSection.Add(actualText);

                var varianceText = new ListLabelledTextView(Context, AppStrings.Variance)
                {
                    IsEnabled = false
                };
                // The variance row shows EstimatedCostRemaining.
                varianceText.Bindings.Add("Text", ViewModel.JobTemplateTask, "EstimatedCostRemaining", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                generalSection.Add(varianceText);

                var profitText = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                {
                    IsEnabled = false
                };
                profitText.Bindings.Add("Text", ViewModel.JobTemplateTask, "GrossProfit", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                generalSection.Add(profitText);
            }

			var creatorText = new ListLabelledTextView(Context, AppStrings.EnteredBy)
			{
				IsEnabled = false
			};
			creatorText.Bindings.Add("Text", ViewModel.JobTemplateTask, "CreatedBy", BindingMode.TwoWay);
			generalSection.Add(creatorText);

			var createdOnText = new ListLabelledTextView(Context, AppStrings.EnteredOn)
			{
				IsEnabled = false
			};
			createdOnText.Bindings.Add("Text", ViewModel.JobTemplateTask, "CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Standard));
			generalSection.Add(createdOnText);

			// Delete is offered only for tasks not in the Added state; Added tasks are dropped
			// through the toolbar's left button, which calls CancelAdd.
			if (ViewModel.JobTemplateTask.EntityState != EntityState.Added)
            {
                var removalSection = new TableViewSection(Context)
				{
					new ListButton(Context, SystemButtonType.Delete, ViewModel.Delete)
				};
                tableView.Sections.Add(removalSection);
            }
        }

		protected override void OnShow()
		{
			// Screen data is sent before the base show logic runs.
			ViewModel.SendScreenData();

			base.OnShow();
		}
    }
}
