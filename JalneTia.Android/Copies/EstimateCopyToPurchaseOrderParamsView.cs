/*
 * Builds the parameters screen for copying an estimate to a purchase order. Cancel and Done on the
 * toolbar hand control to the view model's Cancel and Done. The first section holds a searchable
 * supplier pick list bound to Object.Supplier and a checkbox bound to
 * Object.CopyEstimateDescription. A second list section shows Object.Lines, each row drawn by
 * EstimateCopyToPurchaseOrderLineListItemView. Supplier search is asynchronous through the view
 * model. The add button leaves the pick list and asks the view model to add a new supplier.
 */
using System;

namespace JalneTia
{
    public class EstimateCopyToPurchaseOrderParamsView : ToolBarTableView<EstimateCopyToPurchaseOrderParamsViewModel>
    {
        public EstimateCopyToPurchaseOrderParamsView(MainActivity mainActivity, EstimateCopyToPurchaseOrderParamsViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.CopyToPurchaseOrder;

            var leftToolBarButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => this.ViewModel.Cancel());
            toolBar.LeftView = leftToolBarButton;

            var rightToolBarButton = new ToolBarButton(Context, SystemButtonType.Done, () => this.ViewModel.Done());
            toolBar.RightView = rightToolBarButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {            
            var supplierSection = new TableViewSection(this.Context);
            tableView.Sections.Add(supplierSection);

            var supplierSearchList = new ListSearchablePickList(Context, AppStrings.Supplier);
            supplierSearchList.DisplayPath = "SupplierName";
            supplierSearchList.Hint = AppStrings.Required;
            supplierSearchList.SearchHint = AppStrings.SearchForSupplier;
            supplierSearchList.NoItemsHint = AppStrings.SupplierNotFound;
            supplierSearchList.IsNoItemsHintVisible = true;
            supplierSearchList.IsMultiline = true;
            supplierSearchList.ListViewItemViewType = typeof(SupplierMessageView);
            // Results reach the pick list only through e.Callback once SearchForSupplier
            // completes. When no callback is supplied, no search is run.
            supplierSearchList.Search += async (s, e) =>
            {
                var callback = e.Callback;
                if (callback != null)
                {
                    var result = await this.ViewModel.SearchForSupplier(e.SearchText);
                    callback(result);
                }
            };
            supplierSearchList.AddButtonClick += (s, e) =>
            {
                // The pick list is popped from the workspace before the view model's
                // AddNewSupplier is called.
                supplierSearchList.PopFromWorkspace(false);
                this.ViewModel.AddNewSupplier();
            };
            // The chosen supplier is bound to Object.Supplier on the view model. The "Required"
            // hint above is only a hint; nothing here enforces a selection.
            supplierSearchList.Bindings.Add("SelectedItem", this.ViewModel, "Object.Supplier");
            supplierSection.Add(supplierSearchList);

            var copyDescriptionCheckBox = new ListLabelledCheckBox(Context, AppStrings.CopyEstimateDescriptionToPurchaseOrder);
            copyDescriptionCheckBox.IsLabelTextMultiline = true;
            copyDescriptionCheckBox.Bindings.Add("IsChecked", this.ViewModel, "Object.CopyEstimateDescription");
            supplierSection.Add(copyDescriptionCheckBox);

            var lineSection = new TableViewListSection(this.Context, true);
            tableView.Sections.Add(lineSection);

            // Every line row uses the same item view type, whose TwoWay tick binding sets each
            // line's IsSelected.
            lineSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateCopyToPurchaseOrderLineListItemView);
            // ItemsSource is assigned once, so the section keeps the Lines collection that Object
            // holds at build time.
            lineSection.ItemsSource = this.ViewModel.Object.Lines;
        }        
    }
}
