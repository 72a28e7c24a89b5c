/*
 * Builds the same estimate-picker screen as the materials variant, but for copying to job tasks.
 * The toolbar's Cancel and Done call straight into the view model, and the single picker binds the
 * chosen estimate into Object.Estimate.
 */
using System;
using Mellatra.Core;

namespace JalneTia
{
	public class EstimateCopyToJobTasksParamsView : ToolBarTableView<EstimateCopyToJobTasksParamsViewModel>
	{
		public EstimateCopyToJobTasksParamsView(MainActivity mainActivity, EstimateCopyToJobTasksParamsViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.SelectJobEstimate;

			var leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
			{
				ViewModel.Cancel();
			});
			toolBar.LeftView = leftButton;

			var rightButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
			{
				ViewModel.Done();
			});
			toolBar.RightView = rightButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section = new TableViewSection(Context);
			tableView.Sections.Add(section);

			var estimateView = new ListPickList(Context, AppStrings.Estimate);
			// Object.Job must be non-null here, because its estimates are read directly once when
			// the view is built.
			estimateView.ItemsSource = ViewModel.Object.Job.Estimates;
			estimateView.DisplayPath = "EstimateNumber";
			estimateView.Hint = AppStrings.Required;
			// The pick lands in Object.Estimate, where the view model's Done can read it.
			estimateView.LegacyBindings.Add("SelectedItem", ViewModel, "Object.Estimate");
			section.Add(estimateView);
		}
	}
}
