/*
 * Hosts the detail screen for a supplier invoice note by choosing the invoice, note and attachment
 * entity types for BaseNoteView. All of its behaviour comes from that base class.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Provider;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using JalneTia.Common;

namespace JalneTia
{
  public class SupplierInvoiceNoteDetailView : BaseNoteView<SupplierInvoiceNoteDetailViewModel,
	  SupplierInvoiceEntity,
	  SupplierInvoiceNoteEntity,
	  SupplierInvoiceNoteAttachmentEntity>
  {
    public SupplierInvoiceNoteDetailView(MainActivity mainActivity, SupplierInvoiceNoteDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }
  }

}
