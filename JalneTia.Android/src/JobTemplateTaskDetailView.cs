/*
 * Builds the edit screen for one task on a job template, binding each field to the view model's
 * JobTemplateTask. The toolbar's left button depends on whether the task is newly added and
 * whether the view model marks it new. Staff choice needs the CanDispatchJobs role. The cost
 * figures appear only for staff with report access outside customer mode, and deletion is offered
 * in its own section for existing tasks the view model allows to be deleted.
 */
using System.Collections.Generic;
using Mellatra.Core;

namespace JalneTia
{
	public class JobTemplateTaskDetailView : ToolBarTableView<JobTemplateTaskDetailViewModel>
	{
		public JobTemplateTaskDetailView(MainActivity mainActivity, JobTemplateTaskDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.JobTask;

			toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, this.ViewModel.Done);
			// There are three cases. An added task that the view model marks IsNew gets Cancel,
			// which calls CancelAdd. An added task that is not IsNew gets a grey Remove button,
			// which also calls CancelAdd. An existing task gets Cancel, which calls Cancel.
			toolBar.LeftView = this.ViewModel.JobTemplateTask.EntityState == EntityState.Added ?
				(this.ViewModel.IsNew ?
					new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.CancelAdd) :
					new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, this.ViewModel.CancelAdd)) :
				new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.Cancel);
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var taskSection = new TableViewSection(Context);
			tableView.Sections.Add(taskSection);

			// The name is required and shows the task's DisplayName.
			var nameView = new ListLabelledEditText(Context, AppStrings.Name) { Hint = AppStrings.Required };
			nameView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "DisplayName");
			// Name, description, staff, days till due and estimated cost follow the template's
			// CanUpdateTasks one way, so these fields lock whenever the template forbids task changes.
			nameView.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);

			taskSection.Add(nameView);

			var descriptionView = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Hint = AppStrings.Optional,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Large,
				Orientation = Android.Widget.Orientation.Vertical
			};
			descriptionView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "Description");
			descriptionView.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
			taskSection.Add(descriptionView);

			// The staff row shows StaffCaption as text, and selection happens through SelectStaff
			// rather than by typing.
			var assignedToView = new ListLabelledTextView(Context, AppStrings.Staff);
			assignedToView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "StaffCaption");
			assignedToView.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
			// With CanDispatchJobs, the row's accessory follows CanUpdateTasks through a converter
			// given Arrow and Gone, and tapping opens staff selection. Without it, the row is
			// disabled and has no tap handler.
			if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
			{
				assignedToView.LegacyBindings.Add("RightItemAccessoryType", this.ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", mode: LegacyBindingMode.OneWay, typeConverter: new BooleanToListItemAccessoryTypeConverter(ListItemAccessoryType.Arrow, ListItemAccessoryType.Gone));

				assignedToView.ItemClick += (s, e) => this.ViewModel.SelectStaff();
			}
			else
			{
				assignedToView.IsEnabled = false;
			}
			taskSection.Add(assignedToView);

			// DecimalFormat(0) keeps the days field to whole numbers, and negatives are refused.
			var daysTilDueView = new ListLabelledNumberEdit(Context, AppStrings.JobTemplateTaskDaysTilDue)
			{
				AllowNegatives = false,
				ClearWhenZero = false,
				DecimalFormat = new DecimalFormat(0)
			};
			// DueDateDays is an integer, so the converter moves it between int and the editor's
			// decimal value.
			daysTilDueView.LegacyBindings.Add("Value", this.ViewModel.JobTemplateTask, "DueDateDays", typeConverter: new IntegerToDecimalTypeConverter());
			daysTilDueView.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
			taskSection.Add(daysTilDueView);

			// The four cost rows sit under one combined condition, so customer mode hides
			// estimated, actual, variance and gross profit together.
			if (AppContext.Current.StaffMember.Role.CanAccessReports && !AppContext.Current.UserSettings.IsCustomerMode)
			{
				var estimatedView = new ListLabelledNumberEdit(Context, AppStrings.Estimated)
				{
					DecimalFormat = DecimalFormat.Currency,
					AllowNegatives = false,
					ClearWhenZero = false
				};
				estimatedView.LegacyBindings.Add("Value", this.ViewModel.JobTemplateTask, "EstimatedCost");
				estimatedView.LegacyBindings.Add("IsEnabled", this.ViewModel.JobTemplateTask.JobTemplate, "CanUpdateTasks", mode: LegacyBindingMode.OneWay);
				taskSection.Add(estimatedView);

				var actualView = new ListLabelledTextView(Context, AppStrings.Actual)
				{
					IsEnabled = false
				};
				actualView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "ActualCost", mode: LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());
				taskSection.Add(actualView);

				var varianceView = new ListLabelledTextView(Context, AppStrings.Variance)
				{
					IsEnabled = false
				};
				// The Variance row shows EstimatedCostRemaining as read-only currency.
				varianceView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "EstimatedCostRemaining", mode: LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());
				taskSection.Add(varianceView);

				var grossProfitView = new ListLabelledTextView(Context, AppStrings.GrossProfit)
				{
					IsEnabled = false
				};
				grossProfitView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "GrossProfit", mode: LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());
				taskSection.Add(grossProfitView);
			}

			var createdByView = new ListLabelledTextView(Context, AppStrings.EnteredBy)
			{
				IsEnabled = false
			};
			createdByView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "CreatedBy");
			taskSection.Add(createdByView);

			var createdOnView = new ListLabelledTextView(Context, AppStrings.EnteredOn)
			{
				IsEnabled = false
			};
			createdOnView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateTask, "CreatedOn", mode: LegacyBindingMode.OneWay, typeConverter: new DateTimeToStringTypeConverter(DateTimeFormat.Full));
			taskSection.Add(createdOnView);

			// The delete button goes in a separate section and appears only when the task already
			// exists and the view model's CanDelete allows it.
			if (this.ViewModel.JobTemplateTask.EntityState != EntityState.Added && this.ViewModel.CanDelete)
			{
				var deleteSection = new TableViewSection(Context)
				{
					new ListButton(Context, SystemButtonType.Delete, this.ViewModel.Delete)
				};
				tableView.Sections.Add(deleteSection);
			}
		}
	}
}
