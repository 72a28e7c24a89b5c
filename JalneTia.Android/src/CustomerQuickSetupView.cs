/*
 * A quick-setup screen for a customer. It has a toolbar with Cancel and Save that call the view
 * model, and its content is one CustomerDetailTableView bound to the same view model and unbound
 * together with this view.
 */
using Android.Views;

namespace JalneTia
{
    public class CustomerQuickSetupView : ToolBarContentView<CustomerQuickSetupViewModel>
    {
        private CustomerDetailTableView _customerDetailTableView;

        public CustomerQuickSetupView(MainActivity mainActivity, CustomerQuickSetupViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Customer;

            // Cancel and Save only forward to the view model. Any closing or validation is handled
            // there.
            ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;

            ToolBarButton doneButton = new ToolBarButton(Context,
                                                         SystemButtonType.Save,
                                                         () => ViewModel.Save());
            toolBar.RightView = doneButton;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _customerDetailTableView = new CustomerDetailTableView(Context);
            // The detail table is bound to this screen's view model before it is placed in the
            // content holder.
            _customerDetailTableView.Bind(ViewModel);

            contentHolder.SetContentView(_customerDetailTableView);
        }

        protected override void OnUnbind()
        {
            // Unbinds the embedded table first so its bindings are released before the base
            // unbind.
            _customerDetailTableView.Unbind();
            base.OnUnbind();
        }
    }
}
