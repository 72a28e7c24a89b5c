/*
 * Detail screen for an estimate line group, with name and description fields bound to the view
 * model's EstimateLineGroup. The toolbar depends on the group's entity state when the view is
 * built. A group in the Added state gets Cancel, which calls CancelAdd, and Done. An existing
 * group gets only Back. Each show calls SendScreenData before the base show logic.
 */
namespace JalneTia
{
    public class EstimateLineGroupDetailView : ToolBarTableView<EstimateLineGroupDetailViewModel>
	{
		public EstimateLineGroupDetailView (MainActivity mainActivity, EstimateLineGroupDetailViewModel viewModel) :
			base (mainActivity, viewModel)
		{
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLineGroup;

            // In Entity Framework, Added means the group is tracked as new and not yet saved. The
            // state is read only once, when the toolbar is built.
            if (this.ViewModel.EstimateLineGroup.EntityState == System.Data.Entity.EntityState.Added)
            {
                // Cancel on a new group calls CancelAdd, not the plain back navigation that
                // existing groups use.
                var leftToolBarButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => this.ViewModel.CancelAdd());
                toolBar.LeftView = leftToolBarButton;

                var rightToolBarButton = new ToolBarButton(Context, SystemButtonType.Done, () => this.ViewModel.Done());
                toolBar.RightView = rightToolBarButton;
            }
            else
            {
                var leftToolBarButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
                toolBar.LeftView = leftToolBarButton;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var textSection = new TableViewSection(this.Context);
            tableView.Sections.Add(textSection);

            var nameEditText = new ListLabelledEditText(Context, AppStrings.Name);
            // Required and Optional are display hints only; this view does no validation of its
            // own.
            nameEditText.Hint = AppStrings.Required;
            // The name field edits DisplayName, the same property the line group picker on the
            // estimate line screen uses as its display path.
            nameEditText.Bindings.Add("Text", this.ViewModel, "EstimateLineGroup.DisplayName");
            textSection.Add(nameEditText);

            var descEditText = new ListLabelledEditText(Context, AppStrings.Description);
            descEditText.Hint = AppStrings.Optional;
            descEditText.IsMultiline = true;
            descEditText.EntrySize = MultilineEntrySize.XLarge;
            descEditText.Orientation = Android.Widget.Orientation.Vertical;
            descEditText.Bindings.Add("Text", this.ViewModel, "EstimateLineGroup.Description");
            textSection.Add(descEditText);
        }

        protected override void OnShow()
        {
            this.ViewModel.SendScreenData();

            base.OnShow();
        }
    }
}
