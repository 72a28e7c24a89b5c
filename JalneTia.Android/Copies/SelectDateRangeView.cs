/*
 * Edits a date range in a table with one section of two date pickers. The pickers are bound to the
 * view model's DateRange.DateFrom and DateRange.DateTo, and the tool bar's Cancel and Done buttons
 * call the view model's Cancel and Done.
 */
namespace JalneTia
{
    public class SelectDateRangeView : ToolBarTableView<SelectDateRangeViewModel>
    {
		public SelectDateRangeView(MainActivity mainActivity, SelectDateRangeViewModel viewModel) : base(mainActivity, viewModel) { }

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.SelectDateRange;

			// Both buttons only forward the tap to the view model; the view itself decides nothing
			// about the chosen range.
			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
			toolBar.RightView = doneButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var dateRangeSection = new TableViewSection(Context);
			tableView.Sections.Add(dateRangeSection);

			var fromDateDatePicker = new ListDatePicker(Context, AppStrings.PeriodFrom);
			fromDateDatePicker.Bindings.Add("Value", ViewModel, "DateRange.DateFrom");
			dateRangeSection.Add(fromDateDatePicker);

			var toDateDatePicker = new ListDatePicker(Context, AppStrings.PeriodTo);
			toDateDatePicker.Bindings.Add("Value", ViewModel, "DateRange.DateTo");
			dateRangeSection.Add(toDateDatePicker);
		}
	}
}
