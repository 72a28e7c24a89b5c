/*
 * A new-supplier screen with Cancel and Save toolbar buttons, both tagged with automation ids,
 * that call the view model. Its content is a SupplierDetailTableView bound to this same view
 * model. The table is unbound when the view unbinds.
 */
using Android.Widget;
using JalneTia.Common;

namespace JalneTia
{
	public class SupplierQuickSetupV2View : ToolBarContentView<SupplierQuickSetupV2ViewModel>
	{
        /// <summary>
        /// Kept in a field so OnUnbind can unbind the same table that InitializeContent bound.
        /// </summary>
        private SupplierDetailTableView _supplierDetailTableView;

		public SupplierQuickSetupV2View(MainActivity mainActivity, SupplierQuickSetupV2ViewModel viewModel) : base(mainActivity, viewModel)
        {

		}

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.NewSupplier;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel())
                .SetAutomationIdForView("Cancel");
            toolBar.LeftView = cancelButton;

            var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save())
                .SetAutomationIdForView("Save");
            toolBar.RightView = saveButton;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            this._supplierDetailTableView = new SupplierDetailTableView(this.Context);
            // The table is bound to this view's own view model, so edits made in the table are
            // what Save acts on.
            _supplierDetailTableView.Bind(this.ViewModel);

            contentHolder.SetContentView(_supplierDetailTableView);
        }

        protected override void OnUnbind()
        {
            // The table is unbound before the base unbind, so its bindings are released while the
            // view model is still attached.
            this._supplierDetailTableView.Unbind();

            base.OnUnbind();
        }
    }
}
