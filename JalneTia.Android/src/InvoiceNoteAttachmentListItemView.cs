/*
 * Presents one note attachment as a text row that shows its file name. The row has an attachment
 * icon on the left and an arrow on the right, both set once during construction. OnBind assigns
 * the item to InvoiceNoteAttachment, whose setter replaces the row's single one-way FileName
 * binding. OnUnbind sets the attachment back to null, leaving the row unbound before the base
 * unbind runs.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using GestureDetector = Android.Views.GestureDetector;

namespace JalneTia
{
    public class InvoiceNoteAttachmentListItemView : ListTextView
  {
    InvoiceNoteAttachmentEntity _invoiceNoteAttachment;
    public InvoiceNoteAttachmentEntity InvoiceNoteAttachment
    {
      get
      {
        return this._invoiceNoteAttachment;
      }
      set
      {
        // Assigning the same attachment again returns here, so the binding is not rebuilt and no
        // change is raised.
        if (this._invoiceNoteAttachment == value)
          return;
        this._invoiceNoteAttachment = value;
        this.Bindings.Clear();
        if (value != null)
          this.Bindings.Add("Text", value, "FileName", BindingMode.OneWay, null, null, false);
        this.RaisePropertyChanged("InvoiceNoteAttachment");
      }
    }

    public InvoiceNoteAttachmentListItemView(Context context)
      : base(context)
    {
      this.Initialize();
    }

    public InvoiceNoteAttachmentListItemView(Context context, IAttributeSet attrs)
      : base(context, attrs)
    {
      this.Initialize();
    }

    protected InvoiceNoteAttachmentListItemView(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
      this.Initialize();
    }

    public InvoiceNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
      this.Initialize();
    }

    private void Initialize()
    {
      // Every constructor calls this method, so the icon and arrow are set however the view is
      // created, including when it is rebuilt from a Java handle.
      this.LeftAccessoryImage = this.Context.Resources.GetDrawable(Resource.Drawable.attachment24);
      this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
    }

    protected override void OnBind(object item)
    {
      this.InvoiceNoteAttachment = (InvoiceNoteAttachmentEntity) item;
    }

    protected override void OnUnbind()
    {
      this.InvoiceNoteAttachment = null;
      base.OnUnbind();
    }
  }
}
