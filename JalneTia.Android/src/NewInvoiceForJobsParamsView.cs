/*
 * Shows the options for creating an invoice from jobs, all bound to the view model's
 * NewInvoiceForJobsParams object. The options are a cutoff date, an optional list of job tasks
 * with ticks, and a switch for grouping materials into one line. Cancel and Done in the toolbar
 * hand control back to the view model.
 */
using Android.Widget;

namespace JalneTia
{
    public class NewInvoiceForJobsParamsView : ToolBarTableView<NewInvoiceForJobsParamsViewModel>
    {
        public NewInvoiceForJobsParamsView(MainActivity mainActivity, NewInvoiceForJobsParamsViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        #region Base Overrides

        /// <summary>
        /// One button on each side and a fixed title; no other toolbar setup is done here.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            var toolBarLeftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = toolBarLeftButton;

            var toolBarRightButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBar.RightView = toolBarRightButton;

            toolBar.Title = AppStrings.InvoiceCreationOptions;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // The section is added to the table before any rows, and rows added to it later still
            // appear in it.
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // Value is bound to NewInvoiceForJobsParams.CutoffDate. The hint text covers the case
            // where no date is set.
            var cutofDatePicker = new ListDatePicker(Context, AppStrings.CutoffDate);
            cutofDatePicker.Hint = AppStrings.NoCutoffDate;
            cutofDatePicker.LegacyBindings.Add("Value", ViewModel, nameof(ViewModel.NewInvoiceForJobsParams) + "." + nameof(ViewModel.NewInvoiceForJobsParams.CutoffDate));
            section.Add(cutofDatePicker);

            // The task list section is created only when at least one task selection exists. With
            // an empty list, no such section is added.
            if (ViewModel.NewInvoiceForJobsParams.JobTaskSelections.Any())
            {
                var jobTasksSelectionSection = new TableViewListSection(Context, AppStrings.InvoiceSpecificTasks, true);

                // Every row uses ListTickView, which lets BindItemView cast e.View without
                // checking its type.
                jobTasksSelectionSection.GetItemViewType +=
                    (s, e) => { e.ViewType = typeof(ListTickView); };

                jobTasksSelectionSection.BindItemView += (s, e) =>
                {
                    var selection = (ItemSelection<JobTaskEntity>)e.Item;
                    var itemView = (ListTickView)e.View;
                    // Bindings are cleared first, so a row view bound again does not keep bindings
                    // to an earlier selection as well.
                    itemView.LegacyBindings.Clear();
                    // The text binds through the path "Item.DisplayName", and the tick binds to
                    // the selection's IsSelected flag.
                    itemView.LegacyBindings.Add("Text", selection, nameof(ItemSelection<JobTaskEntity>.Item) + "." + nameof(JobTaskEntity.DisplayName));
                    itemView.LegacyBindings.Add("IsChecked", selection, nameof(ItemSelection<JobTaskEntity>.IsSelected));
                };

                // ItemsSource is set after both handlers are attached.
                jobTasksSelectionSection.ItemsSource = ViewModel.NewInvoiceForJobsParams.JobTaskSelections;
                tableView.Sections.Add(jobTasksSelectionSection);
            }

            // This switch is added to the first section, below the cutoff date, even though it is
            // created after the task section. The label may wrap onto more lines.
            var groupMaterialsSwitch = new ListLabelledCheckBox(Context, AppStrings.GroupMaterialsIntoASingleLine);
            groupMaterialsSwitch.IsLabelTextMultiline = true;
            groupMaterialsSwitch.LegacyBindings.Add("IsChecked", ViewModel, nameof(ViewModel.NewInvoiceForJobsParams) + "." + nameof(ViewModel.NewInvoiceForJobsParams.GroupMaterialsIntoASingleLine));
            section.Add(groupMaterialsSwitch);
        }

        #endregion
    }
}
