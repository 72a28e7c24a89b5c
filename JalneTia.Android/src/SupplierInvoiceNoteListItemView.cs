/*
 * Shows one supplier invoice note as a message-style list row. The title is bound to CreatedBy,
 * the subtitle to Description, and the count text to CreatedOn formatted as a date and time.
 * Setting the note swaps those one-way bindings. Binding and unbinding a row set and clear the
 * note.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Common;
using Path = System.IO.Path;
using JavaInteger = Java.Lang.Integer;
using JavaObject = Java.Lang.Object;

namespace JalneTia
{
  public class SupplierInvoiceNoteListItemView : ListMessageView
  {
    public SupplierInvoiceNoteEntity SupplierInvoiceNote
    {
      get => _supplierInvoiceNote;
      set
      {
        // The same reference is ignored, so bindings are not rebuilt and no change notification is
        // raised.
        if (_supplierInvoiceNote == value)
        {
          return;
        }

        _supplierInvoiceNote = value;

        // Old bindings are dropped first so a reused row cannot show the previous note's author,
        // text or time.
        Bindings.Clear();

        if (value != null)
        {
          Bindings.Add(nameof(TitleText), value, nameof(value.CreatedBy), BindingMode.OneWay);
          Bindings.Add(nameof(SubTitleText), value, nameof(value.Description), BindingMode.OneWay);
          // CreatedOn goes into the count slot as text, formatted with DateTimeFormat.DateTime.
          Bindings.Add(nameof(CountText), value, nameof(value.CreatedOn), BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DateTime));
        }

        RaisePropertyChanged(nameof(SupplierInvoiceNote));
      }
    }

    private SupplierInvoiceNoteEntity _supplierInvoiceNote;

    #region Constructor
    public SupplierInvoiceNoteListItemView(Context context)
      : base(context)
    {
      Initialize();
    }

    public SupplierInvoiceNoteListItemView(Context context, IAttributeSet attrs)
      : base(context, attrs)
    {
      Initialize();
    }

    protected SupplierInvoiceNoteListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
      Initialize();
    }

    public SupplierInvoiceNoteListItemView(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
      Initialize();
    }
    #endregion


    #region Private Methods
    private void Initialize()
    {
    }

    #endregion


    #region BoundView
    protected override void OnBind(object item)
    {
      // A direct cast: a non-null item of another type throws. Null clears the row.
      SupplierInvoiceNote = (SupplierInvoiceNoteEntity)item;
    }

    protected override void OnUnbind()
    {
      // Setting null clears the bindings before the base unbind.
      SupplierInvoiceNote = null;

      base.OnUnbind();
    }
    #endregion
  }
}
