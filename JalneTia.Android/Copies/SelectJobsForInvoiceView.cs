/*
 * Invoice-creation job picker that places an options table (a cutoff date and a group-materials
 * checkbox, both bound to the view model) above the job list set up by SelectJobView. A vertical
 * LinearLayout holds the table at its natural height and gives the list all the remaining space.
 */
using Android.Content;
using Android.Widget;

namespace JalneTia
{
	public class SelectJobsForInvoiceView : SelectJobView
	{
		public SelectJobsForInvoiceView(MainActivity mainActivity, SelectJobsForInvoiceViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			// Wrap-content height makes the options section take only the space its rows need.
			var tableView = new TableView(Context)
			{
				LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.WrapContent)
			};

			var section = new TableViewSection(Context, AppStrings.InvoiceCreationOptions);
			tableView.Sections.Add(section);

			// The hint is shown while no cutoff date is set.
			var cutoffDatePicker = new ListDatePicker(Context, AppStrings.CutoffDate) { Hint = AppStrings.NoCutoffDate };
			cutoffDatePicker.Bindings.Add(nameof(cutoffDatePicker.Value), ViewModel, nameof(ViewModel.CutoffDate));
			section.Add(cutoffDatePicker);

			var groupMaterialsIntoASingleLineCheckBox = new ListLabelledCheckBox(Context, AppStrings.GroupMaterialsIntoASingleLine)
			{
				IsLabelTextMultiline = true
			};
			groupMaterialsIntoASingleLineCheckBox.Bindings.Add(nameof(groupMaterialsIntoASingleLineCheckBox.IsChecked),
			                                                   ViewModel,
			                                                   nameof(ViewModel.GroupMaterialsIntoASingleLine));
			section.Add(groupMaterialsIntoASingleLineCheckBox);

			// A height of 0 with weight 1 makes the list fill whatever space the table leaves in
			// the vertical layout.
			var listView = new ListView(Context)
			{
				LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, 0, 1)
			};

			// The base class configures the list before it is added to the layout.
			InitializeListView(listView);
			var layout = new LinearLayout(Context)
			{
				Orientation = Orientation.Vertical,
				LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.MatchParent)
			};

			// The order of AddView sets the vertical order: options first, with the list beneath
			// them.
			layout.AddView(tableView);
			layout.AddView(listView);


			contentHolder.SetContentView(layout);
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();
			base.OnShow();
		}
	}
}
