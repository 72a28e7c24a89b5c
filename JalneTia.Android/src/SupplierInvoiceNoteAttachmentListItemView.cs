/*
 * Shows one supplier invoice note attachment as a list row: its file name, with a paperclip icon
 * on the left and an arrow on the right. Binding a row sets the attachment property. Setting it
 * replaces the one-way Text binding to FileName and raises a change notification. Unbinding sets
 * it to null, which drops the binding before the base unbind runs.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using JalneTia.Common;
using R = Android.Resource;
using Path = System.IO.Path;
using JavaObject = Java.Lang.Object;

namespace JalneTia
{
  public class SupplierInvoiceNoteAttachmentListItemView : ListTextView
  {
    public SupplierInvoiceNoteAttachmentEntity SupplierInvoiceNoteAttachment
    {
      get => _supplierInvoiceNoteAttachment;
      set
      {
        // Assigning the same reference again is a no-op, so bindings are not rebuilt and no change
        // is raised.
        if (_supplierInvoiceNoteAttachment == value)
        {
          return;
        }

        _supplierInvoiceNoteAttachment = value;

        // Bindings are cleared before rebinding so a recycled row does not keep showing the
        // previous attachment's file name.
        Bindings.Clear();
        if (value != null)
        {
          Bindings.Add(nameof(Text), value, nameof(value.FileName), BindingMode.OneWay);
        }

        RaisePropertyChanged(nameof(SupplierInvoiceNoteAttachment));
      }
    }

    private SupplierInvoiceNoteAttachmentEntity _supplierInvoiceNoteAttachment;

    #region Constructor
    public SupplierInvoiceNoteAttachmentListItemView(Context context)
      : base(context)
    {
      // Each of the four constructors, including the JNI handle one, runs the same Initialize so
      // the accessories are always set.
      Initialize();
    }

    public SupplierInvoiceNoteAttachmentListItemView(Context context, IAttributeSet attrs)
      : base(context, attrs)
    {
      Initialize();
    }

    protected SupplierInvoiceNoteAttachmentListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
      Initialize();
    }

    public SupplierInvoiceNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
      Initialize();
    }
    #endregion


    #region Private Methods
    private void Initialize()
    {
      LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.edit_paperclip_light);
      RightItemAccessoryType = ListItemAccessoryType.Arrow;
    }

    #endregion


    #region BoundView
    protected override void OnBind(object item)
    {
      // A direct cast: any non-null item of another type throws InvalidCastException. A null item
      // clears the row.
      SupplierInvoiceNoteAttachment = (SupplierInvoiceNoteAttachmentEntity)item;
    }

    protected override void OnUnbind()
    {
      // Clearing the property removes this row's bindings before the base unbind runs.
      SupplierInvoiceNoteAttachment = null;

      base.OnUnbind();
    }
    #endregion
  }
}
