/*
 * Builds the edit screen for one estimate template line group. The base table view calls
 * InitializeToolBar and InitializeTableView. These add a Done/Cancel toolbar and a single section
 * with a name field and a description field. Both fields are bound, with no mode given, to
 * ViewModel.EstimateTemplateLineGroup, so typed text goes to that entity.
 */
using Android.Widget;

namespace JalneTia
{
    public class EstimateTemplateLineGroupDetailView : ToolBarTableView<EstimateTemplateLineGroupDetailViewModel>
    {
        public EstimateTemplateLineGroupDetailView(MainActivity mainActivity, EstimateTemplateLineGroupDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLineGroup;

            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
            // The Cancel handler is picked once, when the toolbar is built. A group whose
            // EntityState is Added gets ViewModel.CancelAdd, and a group in any other state gets
            // ViewModel.Cancel.
            toolBar.LeftView = ViewModel.EstimateTemplateLineGroup.EntityState == EntityState.Added
                ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd)
                : new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // "Required" is only hint text on the field. This view does no check that a name was
            // entered.
            var name = new ListLabelledEditText(Context, AppStrings.Name) {Hint = AppStrings.Required};
            name.Bindings.Add("Text", ViewModel.EstimateTemplateLineGroup, nameof(EstimateTemplateLineGroupEntity.DisplayName));
            section.Add(name);

            // The description is optional and uses a large multiline entry with vertical
            // orientation, unlike the single-line name field above it.
            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Optional,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                Orientation = Orientation.Vertical
            };
            description.Bindings.Add("Text", ViewModel.EstimateTemplateLineGroup, nameof(EstimateTemplateLineGroupEntity.Description));

            section.Add(description);
        }
    }
}
