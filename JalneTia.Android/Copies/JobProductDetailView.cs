/*
 * Builds the screen that shows or edits one product line on a job. Both the toolbar and the table
 * branch on the job product's entity state. A line that is still New gets cancel and done buttons
 * that call the view model. A saved line gets a back button, a read-only invoiced status and, if
 * the job can still be changed, a delete button. Editors are bound by property path to
 * ViewModel.JobProduct and are enabled only when the owning job's CanUpdate is true. Cost and
 * price rows appear only for roles that can access reports, and cost and profit are also hidden in
 * customer mode.
 */
using Android.Widget;
using System;

namespace JalneTia
{
	/// <summary>
	/// The view for the JobProduct Detail.
	/// </summary>
	public class JobProductDetailView : ToolBarTableView<JobProductDetailViewModel>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JalneTia.JobProductDetailView"/> class.
		/// </summary>
		/// <param name="mainActivity">Activity.</param>
		/// <param name="viewModel">View model.</param>
		public JobProductDetailView (MainActivity mainActivity, JobProductDetailViewModel viewModel) : base (mainActivity, viewModel)
		{
		}

		/// <summary>
		/// Initializes the tool bar.
		/// </summary>
		/// <param name="toolBar">Tool bar.</param>
		protected override void InitializeToolBar (ToolBar toolBar)
		{
			toolBar.Title = AppStrings.JobProduct;

			// A New job product has not been saved yet, so the toolbar offers to commit or abandon
			// it rather than a way to navigate back.
			if (ViewModel.JobProduct.EntityState == EntityState.New) {
				ToolBarButton cancel;

				// Both branches call CancelAdd. ViewModel.IsNew only chooses how the button looks:
				// a system Cancel button, or a grey button labelled Remove.
				if (ViewModel.IsNew) {
					cancel = new ToolBarButton (Context, SystemButtonType.Cancel, () =>
						{
							ViewModel.CancelAdd ();
						});
				} else {
					cancel = new ToolBarButton (Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () =>
						{
							ViewModel.CancelAdd ();
						});
				}

				toolBar.LeftView = cancel;

				var done = new ToolBarButton (Context, SystemButtonType.Done, () =>
					{
						ViewModel.Done ();
					});

				toolBar.RightView = done;
			} else {
				// A saved line has no done step; the back button just takes this view off the
				// workspace.
				var back = new ToolBarButton (Context, SystemButtonType.Back, () =>
					{
						PopFromWorkspace (true);
					});

				toolBar.LeftView = back;
			}
		}

		protected override void InitializeTableView (TableView tableView)
		{
			// isDetail is true for any job product that is no longer New, and isEditable comes
			// from the job. Each editor takes its enabled state from isEditable, and the delete
			// section at the end needs both flags.
			bool isDetail = ViewModel.JobProduct.EntityState != EntityState.New;
			bool isEditable = ViewModel.JobProduct.Job.CanUpdate;

			var section = new TableViewSection (Context);
			tableView.Sections.Add (section);

			var products = new ListLabelledTextView (Context, AppStrings.Product);
			products.Hint = AppStrings.Required;
			products.RightItemAccessoryType = ListItemAccessoryType.Arrow;
			// Tapping the product row asks the view model to choose a product. The choice comes
			// back through the binding to JobProduct.Product and is displayed by its ProductCode.
			products.ItemClick += (sender, e) => {
				ViewModel.SelectProduct ();
			};
			products.IsEnabled = isEditable;
			products.DisplayPath = "ProductCode";
			products.Bindings.Add ("SelectedItem", ViewModel, "JobProduct.Product");
			section.Add (products);

			var description = new ListLabelledEditText (Context, AppStrings.Description);
			description.IsMultiline = true;
			description.EntrySize = MultilineEntrySize.Large;
			description.Orientation = Orientation.Vertical;
			description.IsEnabled = isEditable;
			description.Bindings.Add ("Text", ViewModel, "JobProduct.Description");
			section.Add (description);

			var quantity = new ListLabelledNumberEdit (Context, AppStrings.Quantity);
			quantity.DecimalFormat = DecimalFormat.Quantity;
			// Quantity rejects negative values, while the unit cost and unit sell price fields
			// below accept them.
			quantity.AllowNegatives = false;
			quantity.ClearWhenZero = false;
			quantity.IsEnabled = isEditable;
			quantity.Bindings.Add ("Value", ViewModel, "JobProduct.Quantity");
			section.Add (quantity);

			// All pricing rows (unit cost, sell price, gross profit and amount) are added only for
			// staff whose role can access reports.
			bool canAccessReports = AppContext.Current.StaffMember.Role.CanAccessReports;

			if (canAccessReports) {
				// Customer mode hides the cost-side rows, unit cost here and gross profit below,
				// but still shows the sell price and amount.
				if (!AppContext.Current.UserSettings.IsCustomerMode) {
					var unitCost = new ListLabelledNumberEdit (Context, AppStrings.UnitCost);
					unitCost.DecimalFormat = DecimalFormat.Price;
					unitCost.AllowNegatives = true;
					unitCost.ClearWhenZero = false;
					unitCost.IsEnabled = isEditable;
					unitCost.Bindings.Add ("Value", ViewModel, "JobProduct.ProductUnitCost");
					section.Add (unitCost);
				}

				var unitSellPrice = new ListLabelledNumberEdit (Context, AppStrings.UnitSellPrice);
				unitSellPrice.DecimalFormat = DecimalFormat.Price;
				unitSellPrice.AllowNegatives = true;
				unitSellPrice.ClearWhenZero = false;
				unitSellPrice.IsEnabled = isEditable;
				unitSellPrice.Bindings.Add ("Value", ViewModel, "JobProduct.UnitPrice");
				section.Add (unitSellPrice);

				if (!AppContext.Current.UserSettings.IsCustomerMode) {
					var grossProfit = new ListLabelledTextView (Context, AppStrings.GrossProfit);
					grossProfit.IsEnabled = false;
					// Gross profit is display-only text, formatted as currency from the job
					// product's GrossProfit value.
					grossProfit.Bindings.Add ("Text", ViewModel, "JobProduct.GrossProfit", new CurrencyToStringTypeConverter ());
					section.Add (grossProfit);
				}

				var amount = new ListLabelledTextView (Context);
				// The amount row takes its label from the view model's AmountLabelText, so its
				// caption can change while the row is shown.
				amount.Bindings.Add ("LabelText", ViewModel, "AmountLabelText");
				amount.IsEnabled = false;
				amount.Bindings.Add ("Text", ViewModel, "JobProduct.Amount", new CurrencyToStringTypeConverter ());
				section.Add (amount);
			}

			var jobTasks = new ListPickList (Context, AppStrings.JobTask);
			jobTasks.Hint = AppStrings.Optional;
			jobTasks.AllowUnselect = true;
			jobTasks.DisplayPath = "DisplayName";
			// The task picker lists the job's own tasks and is shown only while the job HasTasks.
			// AllowUnselect lets this optional choice be cleared again.
			jobTasks.Bindings.Add ("ItemsSource", ViewModel, "JobProduct.Job.JobTasks");
			jobTasks.Bindings.Add ("SelectedItem", ViewModel, "JobProduct.JobTask");
			jobTasks.Bindings.Add ("IsVisible", ViewModel, "JobProduct.Job.HasTasks");
			jobTasks.IsEnabled = isEditable;
			section.Add (jobTasks);

			var incurredOn = new ListDatePicker (Context, AppStrings.CostIncurredDate);
			incurredOn.IsEnabled = isEditable;
			incurredOn.Bindings.Add ("Value", ViewModel, "JobProduct.CostIncurredDate");
			incurredOn.Hint = AppStrings.Optional;
			section.Add (incurredOn);

			// Invoiced status is shown only for saved lines. Its bindings take the JobProduct
			// object itself as the source, not a path from the view model.
			if (ViewModel.JobProduct.EntityState != EntityState.New) {
				var invoicedStatus = new ListLabelledStatusTextView (Context, AppStrings.Invoiced);
				invoicedStatus.Bindings.Add ("Text", ViewModel.JobProduct, "InvoicedText");
				invoicedStatus.Bindings.Add ("StatusImage", ViewModel.JobProduct, "InvoicedStatus", new InvoicedStatusToImageConverter (Context));
				section.Add (invoicedStatus);
			}

			var auditSection = new TableViewSection (Context, AppStrings.AuditInformation);
			tableView.Sections.Add (auditSection);

			var enteredBy = new ListLabelledTextView (Context, AppStrings.EnteredBy);
			// Audit rows are disabled, so they only display who created the line and when.
			enteredBy.Enabled = false;
			enteredBy.Bindings.Add ("Text", ViewModel, "JobProduct.CreatedBy");
			auditSection.Add (enteredBy);

			var enteredOn = new ListLabelledTextView (Context, AppStrings.EnteredOn);
			enteredOn.Enabled = false;
			enteredOn.Bindings.Add ("Text", ViewModel, "JobProduct.CreatedOn", new DateTimeToStringTypeConverter (DateTimeFormat.ShortDateTime));
			auditSection.Add (enteredOn);

			// Delete is offered only for a saved line on a job that can still be updated.
			if (isDetail && isEditable) {
				var deleteSection = new TableViewSection (Context);
				tableView.Sections.Add (deleteSection);

				var delete = new ListButton (Context, SystemButtonType.Delete, () => {
					ViewModel.Delete ();
				});

				deleteSection.Add (delete);
			}
		}

		/// <summary>
		/// Raises the show event.
		/// </summary>
		protected override void OnShow ()
		{
			// The view model's screen data is sent before the base show handling runs.
			ViewModel.SendScreenData ();

			base.OnShow ();
		}
	}
}
