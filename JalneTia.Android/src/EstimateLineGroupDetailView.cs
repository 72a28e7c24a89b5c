/*
 * Shows the name, description and optional flag of one estimate line group. The toolbar depends on
 * whether the group is new: a new group gets Cancel and Done, which call the view model, while an
 * existing group gets only Back. All three fields bind straight to the EstimateLineGroup object,
 * and their enabled state follows the owning estimate's CanUpdate.
 */
using Android.Content;

namespace JalneTia
{
	public class EstimateLineGroupDetailView :
		ToolBarTableView<EstimateLineGroupDetailViewModel>
	{
		#region Constructors

		public EstimateLineGroupDetailView(MainActivity mainActivity, EstimateLineGroupDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		#endregion

		#region Protected Methods

		protected override void InitializeToolBar(ToolBar toolBar)
		{

			toolBar.Title = AppStrings.EstimateLineGroup;

			// IsNew is read once when the toolbar is built; the buttons do not switch if it
			// changes later.
			if(ViewModel.IsNew)
			{
				var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
				{
					// Cancel and Done leave the view model to discard or commit the new group.
					ViewModel.CancelAdd();
				});
				cancelButton.SetAutomationIdForView("Cancel");
				toolBar.LeftView = cancelButton;

				var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
				{
					ViewModel.Done();
				});
				doneButton.SetAutomationIdForView("Done");
				toolBar.RightView = doneButton;

			}
			else
			{
				var backButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
				{
					// An existing group is edited in place through bindings, so leaving only needs
					// a pop.
					PopFromWorkspace(true);
				});
				backButton.SetAutomationIdForView("BackButton");
				toolBar.LeftView = backButton;
			}

		}

		protected override void InitializeTableView(TableView tableView)
		{
			// Details

			var detailsSection = new TableViewSection(Context);

			tableView.Sections.Add(detailsSection);

			var displayNameListLabelledEditText = new ListLabelledEditText(Context, AppStrings.Name);
			displayNameListLabelledEditText.SetAutomationIdForView("DisplayName");
			displayNameListLabelledEditText.Hint = AppStrings.Required;
			// The binding source is the group object itself, not a path through the view model, so
			// replacing ViewModel.EstimateLineGroup does not retarget these bindings.
			displayNameListLabelledEditText.LegacyBindings.Add
					("Text", ViewModel.EstimateLineGroup, "DisplayName");
			displayNameListLabelledEditText.LegacyBindings.Add
					("IsEnabled", ViewModel.EstimateLineGroup.Estimate, "CanUpdate");

			detailsSection.Add(displayNameListLabelledEditText);

			var descriptionListLabelledEditText = new ListLabelledEditText(Context, AppStrings.Description);
			descriptionListLabelledEditText.SetAutomationIdForView("Description");
			descriptionListLabelledEditText.Hint = AppStrings.Optional;
			descriptionListLabelledEditText.IsMultiline = true;
			descriptionListLabelledEditText.EntrySize = MultilineEntrySize.ExtraLarge;
			descriptionListLabelledEditText.Orientation = Android.Widget.Orientation.Vertical;

			descriptionListLabelledEditText.LegacyBindings.Add
					("Text", ViewModel.EstimateLineGroup, "Description");
			descriptionListLabelledEditText.LegacyBindings.Add
					("IsEnabled", ViewModel.EstimateLineGroup.Estimate, "CanUpdate");

			detailsSection.Add(descriptionListLabelledEditText);

			var optionalListLabelledCheckBox = new ListLabelledCheckBox(Context, AppStrings.Optional);
			optionalListLabelledCheckBox.SetAutomationIdForView("OptionalSwitch");

			// The check state reads and writes the group's IsOptional flag.
			optionalListLabelledCheckBox.LegacyBindings.Add
					("IsChecked", ViewModel.EstimateLineGroup, "IsOptional");

			optionalListLabelledCheckBox.LegacyBindings.Add
					("IsVisible", ViewModel.EstimateLineGroup, "IsOptional");

			optionalListLabelledCheckBox.LegacyBindings.Add
					("IsEnabled", ViewModel.EstimateLineGroup.Estimate, "CanUpdate");

			detailsSection.Add(optionalListLabelledCheckBox);

		}

		#endregion
	}
}
