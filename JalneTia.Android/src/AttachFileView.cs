/*
 * Shows a picker of the records a file can be attached to. The toolbar carries the file's name as
 * its title and a cancel button. A single table section holds six rows, one each for job, invoice,
 * estimate, purchase order, supplier invoice and customer. Every row gets a label, an icon tinted
 * with one shared colour resource and an arrow accessory. A tap on a row calls the matching
 * view-model method directly. The view keeps no state of its own, so cancelling and everything
 * that follows a choice are handled by the view model.
 */
using System;
using Android.Media;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using JalneTia.Common;
using AndroidX.Core.Content;
using Uri = Android.Net.Uri;

namespace JalneTia
{
    public class AttachFileView : ToolBarTableView<AttachFileViewModel>
    {
		public AttachFileView(MainActivity mainActivity, AttachFileViewModel viewModel) : base(mainActivity, viewModel)
        {
		}

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // The title is assigned once from FileName rather than bound, so a later change to the
            // view model's file name does not reach the toolbar through this code.
            toolBar.RequireTitleAdjusting = true;
            toolBar.Title = this.ViewModel.FileName;

            // Cancel goes straight to the view model, so this view does nothing to close itself.
            var cancelButton = new ToolBarButton(this.Context, SystemButtonType.Cancel, () => this.ViewModel.Cancel());
            toolBar.LeftView = cancelButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // ContextCompat.GetColor returns a packed ARGB int. Wrapping it in
            // Android.Graphics.Color gives the value SetTint takes, and this single colour is
            // reused for all six icons.
            var attachToIconTintColour = new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.table_view_list_item_attach_text_color));

            var section = new TableViewSection(this.Context);
            // The section is added to the table before any rows exist. The rows appear in the
            // order they are added below, so moving a block changes the on-screen order.
            tableView.Sections.Add(section);

            var attachToJobListItem = new ListTextView(this.Context)
            {
	            Text = AppStrings.AttachFileToJob,
	            LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.attach_file_job),
	            RightItemAccessoryType = ListItemAccessoryType.Arrow
            };
            // The tint can only be applied after the initializer has assigned LeftAccessoryImage,
            // which is why it is a separate statement.
            attachToJobListItem.LeftAccessoryImage.SetTint(attachToIconTintColour);
            // The sender and arguments are ignored; the row only triggers the view-model action
            // and passes no data from the row.
            attachToJobListItem.ItemClick += (a, b) => this.ViewModel.AttachFileToJob();
            section.Add(attachToJobListItem);

            var attachToInvoiceListItem = new ListTextView(this.Context)
            {
	            Text = AppStrings.AttachFileToInvoice,
	            LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.attach_file_invoice),
	            RightItemAccessoryType = ListItemAccessoryType.Arrow
            };
            attachToInvoiceListItem.LeftAccessoryImage.SetTint(attachToIconTintColour);
            attachToInvoiceListItem.ItemClick += (a, b) => this.ViewModel.AttachFileToInvoice();
            section.Add(attachToInvoiceListItem);

            // The estimate row takes its icon from the attach_file_costing drawable, not from a
            // drawable named after estimates.
            var attachToEstimateListItem = new ListTextView(this.Context)
            {
	            Text = AppStrings.AttachFileToEstimate,
	            LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.attach_file_costing),
	            RightItemAccessoryType = ListItemAccessoryType.Arrow
            };
            attachToEstimateListItem.LeftAccessoryImage.SetTint(attachToIconTintColour);
            attachToEstimateListItem.ItemClick += (a, b) => this.ViewModel.AttachFileToEstimate();
            section.Add(attachToEstimateListItem);

            var attachToPurchaseOrderListItem = new ListTextView(this.Context)
            {
	            Text = AppStrings.AttachFileToPurchaseOrder,
	            LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.attach_file_purchase),
	            RightItemAccessoryType = ListItemAccessoryType.Arrow
            };
            attachToPurchaseOrderListItem.LeftAccessoryImage.SetTint(attachToIconTintColour);
            attachToPurchaseOrderListItem.ItemClick += (a, b) => this.ViewModel.AttachFileToPurchaseOrder();
            section.Add(attachToPurchaseOrderListItem);

            var attachToSupplierInvoiceListItem = new ListTextView(this.Context)
            {
	            Text = AppStrings.AttachFileToSupplierInvoice,
	            LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.attach_file_supplier_invoice),
	            RightItemAccessoryType = ListItemAccessoryType.Arrow
            };
            attachToSupplierInvoiceListItem.LeftAccessoryImage.SetTint(attachToIconTintColour);
            attachToSupplierInvoiceListItem.ItemClick += (a, b) => this.ViewModel.AttachFileToSupplierInvoice();
            section.Add(attachToSupplierInvoiceListItem);

            // The customer row is the last one added, so it appears at the bottom of the section.
            var attachToCustomerListItem = new ListTextView(this.Context)
            {
	            Text = AppStrings.AttachFileToCustomer,
	            LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.attach_file_customer),
	            RightItemAccessoryType = ListItemAccessoryType.Arrow
            };
            attachToCustomerListItem.LeftAccessoryImage.SetTint(attachToIconTintColour);
            attachToCustomerListItem.ItemClick += (a, b) => this.ViewModel.AttachFileToCustomer();
            section.Add(attachToCustomerListItem);
        }
    }
}
