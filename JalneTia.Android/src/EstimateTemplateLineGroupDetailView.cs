/*
 * Builds the edit screen for one estimate line group, with a Done button, a Cancel button chosen
 * by whether the group is new, and one section holding a name and a description field bound to the
 * group's DisplayName and Description.
 */
using Android.Widget;
using Microsoft.Extensions.DependencyInjection;
using NativeMedia;

namespace JalneTia
{
    /// <summary>
    /// Edit screen for naming and describing an estimate line group.
    /// </summary>
    public class EstimateTemplateLineGroupDetailView : ToolBarTableView<EstimateTemplateLineGroupDetailViewModel>
    {
        #region Constructors

        public EstimateTemplateLineGroupDetailView(MainActivity mainActivity, EstimateTemplateLineGroupDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLineGroup;
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
            // A new group cancels through CancelAdd and an existing group through Cancel, so
            // abandoning a freshly added group is handled apart from reverting edits.
            toolBar.LeftView = ViewModel.EstimateTemplateLineGroup.EntityState == EntityState.Added ? new ToolBarButton(Context,SystemButtonType.Cancel, ViewModel.CancelAdd) : new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var detailsSection = new TableViewSection(Context);
            tableView.Sections.Add(detailsSection);

            // The Required hint only prompts the user; this view runs no check on an empty name.
            var labelledEditTextName = new ListLabelledEditText(Context, AppStrings.Name)
            {
                Hint = AppStrings.Required
            };
            // DisplayName is the same property the line editor's group picker shows and that group
            // headers on the template screen display.
            labelledEditTextName.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLineGroup, "DisplayName");
            detailsSection.Add(labelledEditTextName);

            // Description is optional and gets a large multiline entry laid out vertically, label
            // above the text.
            var multilineEditTextDescription = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Optional,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                Orientation = Orientation.Vertical,
            };
            multilineEditTextDescription.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLineGroup, "Description");
            detailsSection.Add(multilineEditTextDescription);
        }

        #endregion Methods
    }
}
