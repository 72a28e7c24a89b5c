/*
 * Collects the options for creating invoices from jobs: an optional cutoff date, an optional list
 * of job tasks to include, and whether materials are grouped into one line. Every control binds
 * into the view model's NewInvoiceForJobsParams, and the toolbar's Cancel and Done buttons hand
 * control back to the view model.
 */
using System.Linq;
using LabelledCells;
using JalneTia.Common;
using Xamarin.Forms;
using Android.Views;

namespace JalneTia
{
    public class NewInvoiceForJobsParamsView : ToolBarTableView<NewInvoiceForJobsParamsViewModel>
    {
        public NewInvoiceForJobsParamsView(MainActivity mainActivity, NewInvoiceForJobsParamsViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // Init left and right buttons
            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });

            toolBar.LeftView = cancelButton;

            var nextButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
            {
                ViewModel.Done();
            });
            toolBar.RightView = nextButton;

            toolBar.Title = AppStrings.InvoiceCreationOptions;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var mainSection = new TableViewSection(Context);

            tableView.Sections.Add(mainSection);

            // The hint shows while no date is bound, meaning no cutoff applies.
            var cutoffDate = new ListDatePicker(Context, AppStrings.CutoffDate)
            {
                Hint = AppStrings.NoCutoffDate
            };
            cutoffDate.Bindings.Add("Value", ViewModel, "NewInvoiceForJobsParams.CutoffDate");

            mainSection.Add(cutoffDate);

            // The task list is built only when there are task selections; with none, only the main
            // section appears.
            if (ViewModel.NewInvoiceForJobsParams.JobTaskSelections.Any())
            {
                var tasksSection = new TableViewListSection(Context, AppStrings.InvoiceSpecificTasks, true);

                // Every item in the task list uses a ListTickView.
                tasksSection.GetItemViewType += (s, e) => { e.ViewType = typeof(ListTickView); };
                tasksSection.BindItemView += (s, e) =>
                {
                    var item = (ItemSelection<JobTaskEntity>)e.Item;
                    var view = (ListTickView)e.View;
                    // The view handed in may still hold bindings from an earlier item, so they are
                    // cleared before binding the new ItemSelection; otherwise one row could follow
                    // two items.
                    view.Bindings.Clear();
                    view.Bindings.Add("Text", item, "Item.DisplayName");
                    // The tick state is tied to the selection's IsSelected flag, and the text to
                    // the wrapped task's DisplayName.
                    view.Bindings.Add("IsChecked", item, "IsSelected");
                };

                tasksSection.ItemsSource = ViewModel.NewInvoiceForJobsParams.JobTaskSelections;
                tableView.Sections.Add(tasksSection);
            }

            var groupMaterials = new ListLabelledCheckBox(Context, AppStrings.GroupMaterialsIntoASingleLine)
            {
                IsLabelTextMultiline = true
            };
            groupMaterials.Bindings.Add("IsChecked", ViewModel, "NewInvoiceForJobsParams.GroupMaterialsIntoASingleLine");
            // Added to mainSection, which was placed in the table before the task list, so this
            // checkbox sits under the cutoff date and above the tasks.
            mainSection.Add(groupMaterials);
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
