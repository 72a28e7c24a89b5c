/*
 * Shows a one-field screen where the user picks one of the job's estimates, with Cancel and Done
 * on the toolbar handing control back to the view model. The picker lists the job's estimates by
 * EstimateNumber and writes the chosen one into Object.Estimate through a binding, which Done can
 * then act on.
 */
using System;
using Mellatra.Core;

namespace JalneTia
{
	public class EstimateCopyToJobMaterialsParamsView : ToolBarTableView<EstimateCopyToJobMaterialsParamsViewModel>
	{
		public EstimateCopyToJobMaterialsParamsView(MainActivity mainActivity, EstimateCopyToJobMaterialsParamsViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.SelectJobEstimate;

			var leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
			{
				ViewModel.Cancel();
			}).SetAutomationIdForView("Cancel");
			toolBar.LeftView = leftButton;

			var rightButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
			{
				ViewModel.Done();
			}).SetAutomationIdForView("Done");
			toolBar.RightView = rightButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section = new TableViewSection(Context);
			tableView.Sections.Add(section);

			var estimateView = new ListPickList(Context, AppStrings.Estimate);
			// The items are read once from Object.Job.Estimates when the table is built, so Object
			// and Job must already be set.
			estimateView.ItemsSource = ViewModel.Object.Job.Estimates;
			estimateView.DisplayPath = "EstimateNumber";
			estimateView.Hint = AppStrings.Required;
			// The binding stores the pick in Object.Estimate and also shows any estimate already
			// set there.
			estimateView.LegacyBindings.Add("SelectedItem", ViewModel, "Object.Estimate");
			estimateView.SetAutomationReference("Quote");
			section.Add(estimateView);
		}
	}
}
