/*
 * Builds the edit screen for one product line on a job template, binding each field straight to
 * the view model's JobTemplateProduct. The toolbar and the delete button depend on whether the
 * product is newly added. Cost and price fields depend on the staff member's role and on customer
 * mode. A task picker offers the template's tasks and hides itself when the template has none.
 */
using System;
using Mellatra.Core;

namespace JalneTia
{
	public class JobTemplateProductDetailView : ToolBarTableView<JobTemplateProductDetailViewModel>
	{
		public JobTemplateProductDetailView(MainActivity mainActivity, JobTemplateProductDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.JobProduct;

			toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, this.ViewModel.Done);
			// A newly added product gets Cancel, which calls CancelAdd. An existing product gets
			// Back, which pops the view from the workspace with true.
			toolBar.LeftView = this.ViewModel.JobTemplateProduct.EntityState == EntityState.Added ?
				new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.CancelAdd) :
				new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var productSection = new TableViewSection(Context);
			tableView.Sections.Add(productSection);

			var productView = new ListLabelledTextView(Context, AppStrings.Product)
			{
				Hint = AppStrings.Required,
				RightItemAccessoryType = ListItemAccessoryType.Arrow,
				DisplayPath = "ProductCode",
				IsEnabled = true
			};
			// Tapping the product row hands off to SelectProduct. The binding below then shows the
			// chosen product's ProductCode.
			productView.ItemClick += (s, e) => this.ViewModel.SelectProduct();
			productView.LegacyBindings.Add("SelectedItem", this.ViewModel.JobTemplateProduct, "Product");
			productSection.Add(productView);

			var descriptionView = new ListLabelledEditText(Context, AppStrings.Description)
			{
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Large,
				Orientation = Android.Widget.Orientation.Vertical,
				IsEnabled = true
			};
			descriptionView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateProduct, "Description");
			productSection.Add(descriptionView);

			// Quantity rejects negatives and keeps a zero visible, whereas the cost and price
			// fields below accept negatives.
			var quantityView = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
			{
				DecimalFormat = DecimalFormat.Quantity,
				AllowNegatives = false,
				ClearWhenZero = false,
				IsEnabled = true
			};
			quantityView.LegacyBindings.Add("Value", this.ViewModel.JobTemplateProduct, "Quantity");
			productSection.Add(quantityView);

			// All money fields need the CanAccessReports role. Within that, customer mode hides
			// only unit cost and gross profit. For example, with reports access and customer mode
			// on, the screen shows unit sell price and amount but not cost or profit.
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				if (!AppContext.Current.UserSettings.IsCustomerMode)
				{
					var unitCostView = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
					{
						DecimalFormat = DecimalFormat.Price,
						AllowNegatives = true,
						ClearWhenZero = false,
						IsEnabled = true
					};
					unitCostView.LegacyBindings.Add("Value", this.ViewModel.JobTemplateProduct, "ProductUnitCost");
					productSection.Add(unitCostView);
				}

				var unitPriceView = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
				{
					DecimalFormat = DecimalFormat.Price,
					AllowNegatives = true,
					ClearWhenZero = false,
					IsEnabled = true
				};
				unitPriceView.LegacyBindings.Add("Value", this.ViewModel.JobTemplateProduct, "UnitPrice");
				productSection.Add(unitPriceView);

				if (!AppContext.Current.UserSettings.IsCustomerMode)
				{
					var grossProfitView = new ListLabelledTextView(Context, AppStrings.GrossProfit)
					{
						IsEnabled = false
					};
					// Gross profit is a read-only, one-way binding shown as currency, and it
					// updates as cost, price or quantity change on the entity.
					grossProfitView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateProduct, "GrossProfit", mode: LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());
					productSection.Add(grossProfitView);
				}

				var amountView = new ListLabelledTextView(Context)
				{
					IsEnabled = false
				};
				// The amount row takes its label from the view model's AmountLabelText rather than
				// a fixed string.
				amountView.LegacyBindings.Add("LabelText", this.ViewModel, "AmountLabelText");
				amountView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateProduct, "Amount", mode: LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());
				productSection.Add(amountView);
			}

			// The task is optional. AllowUnselect lets the user clear a task link that was already
			// chosen.
			var taskView = new ListPickList(Context, AppStrings.JobTask)
			{
				Hint = AppStrings.Optional,
				AllowUnselect = true,
				DisplayPath = "DisplayName",
				IsEnabled = true
			};
			// Both the task list and the row's visibility bind to the parent template, so the
			// picker shows only while HasTasks is true.
			taskView.LegacyBindings.Add("ItemsSource", this.ViewModel.JobTemplateProduct.JobTemplate, "JobTemplateTasks");
			taskView.LegacyBindings.Add("SelectedItem", this.ViewModel.JobTemplateProduct, "JobTemplateTask");
			taskView.LegacyBindings.Add("IsVisible", this.ViewModel.JobTemplateProduct.JobTemplate, "HasTasks");
			productSection.Add(taskView);

			var createdByView = new ListLabelledTextView(Context, AppStrings.EnteredBy)
			{
				IsEnabled = false
			};
			createdByView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateProduct, "CreatedBy");
			productSection.Add(createdByView);

			var createdOnView = new ListLabelledTextView(Context, AppStrings.EnteredOn)
			{
				IsEnabled = false
			};
			createdOnView.LegacyBindings.Add("Text", this.ViewModel.JobTemplateProduct, "CreatedOn", mode: LegacyBindingMode.OneWay, typeConverter: new DateTimeToStringTypeConverter(DateTimeFormat.Full));
			productSection.Add(createdOnView);

			// Delete is offered only for products that already exist; a new one is dropped with
			// Cancel instead.
			if (this.ViewModel.JobTemplateProduct.EntityState != EntityState.Added)
			{
				productSection.Add(new ListButton(Context, SystemButtonType.Delete, this.ViewModel.Delete));
			}
		}
	}
}
