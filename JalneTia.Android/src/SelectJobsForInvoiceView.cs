/*
 * Extends the job selection screen used for invoicing. Above the inherited job list it adds a
 * section of invoice creation options: a cutoff date and a checkbox for grouping materials into a
 * single line, both bound two-way to the view model. The options table takes its natural height
 * and the job list fills the rest of the screen.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Linq.Expressions;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Runtime;

namespace JalneTia
{
	public class SelectJobsForInvoiceView: SelectJobView
	{		
		public SelectJobsForInvoiceView(MainActivity mainActivity, SelectJobsForInvoiceViewModel viewModel) :base (mainActivity, viewModel) 
		{
	
		}
	
		protected override void InitializeContent(ContentHolder contentHolder)
		{
				// The options table has WrapContent height, so it only takes the space its two
				// rows need.
				var tableView = new TableView(Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
				
				var tableViewSection = new TableViewSection(Context, AppStrings.InvoiceCreationOptions);
				tableView.Sections.Add(tableViewSection);

				var cutOffDate = new ListDatePicker(Context, AppStrings.CutoffDate).SetAutomationIdForView("CutOffDate");
				// The hint is shown while CutoffDate has no value, meaning no cutoff is applied.
				cutOffDate.Hint = AppStrings.NoCutoffDate;
				cutOffDate.LegacyBindings.Add("Value", ViewModel, "CutoffDate", LegacyBindingMode.TwoWay);
				tableViewSection.Add(cutOffDate);
				
				var listLabelledCheckBox = new ListLabelledCheckBox(Context, AppStrings.GroupMaterialsIntoASingleLine).SetAutomationIdForView("GroupMaterialsIntoASingleLine");
				// The checkbox label may wrap onto several lines because its text is long.
				listLabelledCheckBox.IsLabelTextMultiline = true;
				listLabelledCheckBox.LegacyBindings.Add("IsChecked", ViewModel, "GroupMaterialsIntoASingleLine", LegacyBindingMode.TwoWay);
				tableViewSection.Add(listLabelledCheckBox);

				// A height of 0 with weight 1 makes the list take all the vertical space left
				// under the options table inside the vertical LinearLayout.
				var listView = new ListView(Context) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1) };
				// The inherited InitializeListView fills the list with jobs. The options table is
				// added first, so it sits above the list.
				InitializeListView(listView);
				
				var linearLayout = new LinearLayout(Context)
				{
					Orientation = Orientation.Vertical,
					LayoutParameters = new ViewGroup.LayoutParams(
						ViewGroup.LayoutParams.MatchParent,
						ViewGroup.LayoutParams.MatchParent
					)
				};
				linearLayout.AddView(tableView);
				linearLayout.AddView(listView);
				
				contentHolder.SetContentView(linearLayout);
		}
		
	}
}
