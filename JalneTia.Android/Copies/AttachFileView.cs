/*
 * Shows a one-section menu of places to attach a file to: job, invoice, estimate, purchase order,
 * supplier invoice and customer. Each row is built the same way. It gets a localized label, an
 * icon tinted medium blue and a right arrow, and its click handler calls the matching AttachFileTo
 * method on the view model, which does the attaching. The toolbar shows the file name as its title
 * and a Cancel button wired to ViewModel.Cancel. OnShow sends screen data through the view model
 * before the base show logic runs.
 */
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Content;
using JalneTia.Common.Localization;

namespace JalneTia
{
    /// <summary>
    /// A toolbar-and-table screen for AttachFileViewModel. All of its content is built in the two
    /// Initialize overrides, and it holds no state of its own.
    /// </summary>
    public class AttachFileView : ToolBarTableView<AttachFileViewModel>
    {
        public AttachFileView(MainActivity mainActivity, AttachFileViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.RequireTitleAdjusting = true;
            // The title is assigned from ViewModel.FileName once, when the toolbar is built,
            // rather than bound, so a later change to the name does not reach the toolbar through
            // this code.
            toolBar.Title = ViewModel.FileName;
            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            var jobItem = new ListTextView(Context);
            jobItem.Text = AppStrings.AttachFileToJob;
            jobItem.LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.Activity);
            // ContextCompat.GetColor resolves the medium_blue resource to an ARGB int, which is
            // wrapped in a Color for SetTint. The same tinting step is repeated for every row
            // below.
            jobItem.LeftAccessoryImage.SetTint(new Color(ContextCompat.GetColor(Context, Resource.Color.medium_blue)));
            jobItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            // The handler ignores sender and args. The row carries no data, so the view model
            // tells the targets apart only by which AttachFileTo method is called.
            jobItem.ItemClick += (a, b) => ViewModel.AttachFileToJob();
            section1.Add(jobItem);

            var invoiceItem = new ListTextView(Context);
            invoiceItem.Text = AppStrings.AttachFileToInvoice;
            invoiceItem.LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.Invoice);
            invoiceItem.LeftAccessoryImage.SetTint(new Color(ContextCompat.GetColor(Context,Resource.Color.medium_blue)));
            invoiceItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            invoiceItem.ItemClick += (a, b) => ViewModel.AttachFileToInvoice();
            section1.Add(invoiceItem);

            var estimateItem = new ListTextView(Context);
            estimateItem.Text = AppStrings.AttachFileToEstimate;
            estimateItem.LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.EstimateAccent2);
            estimateItem.LeftAccessoryImage.SetTint(new Color(ContextCompat.GetColor(Context,Resource.Color.medium_blue)));
            estimateItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            estimateItem.ItemClick += (a, b) => ViewModel.AttachFileToEstimate();
            section1.Add(estimateItem);

            // This row and the two that follow keep the same pattern and differ only in label,
            // icon and the view-model method they call.
            var purchaseOrderItem = new ListTextView(Context);
            purchaseOrderItem.Text = AppStrings.AttachFileToPurchaseOrder;
            purchaseOrderItem.LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.PurchaseorderViewIcon);
            purchaseOrderItem.LeftAccessoryImage.SetTint(new Color(ContextCompat.GetColor(Context, Resource.Color.medium_blue)));
            purchaseOrderItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            purchaseOrderItem.ItemClick += (a, b) => ViewModel.AttachFileToPurchaseOrder();
            section1.Add(purchaseOrderItem);

            var supplierInvoiceItem = new ListTextView(Context);
            supplierInvoiceItem.Text = AppStrings.AttachFileToSupplierInvoice;
            supplierInvoiceItem.LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.Expense);
            supplierInvoiceItem.LeftAccessoryImage.SetTint(new Color(ContextCompat.GetColor(Context, Resource.Color.medium_blue)));
            supplierInvoiceItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            supplierInvoiceItem.ItemClick += (a, b) => ViewModel.AttachFileToSupplierInvoice();
            section1.Add(supplierInvoiceItem);

            var customerItem = new ListTextView(Context);
            customerItem.Text = AppStrings.AttachFileToCustomer;
            customerItem.LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.Customer);
            customerItem.LeftAccessoryImage.SetTint(new Color(ContextCompat.GetColor(Context,Resource.Color.medium_blue)));
            customerItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            customerItem.ItemClick += (a, b) => ViewModel.AttachFileToCustomer();
            section1.Add(customerItem);
        }

        protected override void OnShow()
        {
            // Screen data is sent before base.OnShow runs, so the view model is told about this
            // screen before the base class does its own show work.
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
