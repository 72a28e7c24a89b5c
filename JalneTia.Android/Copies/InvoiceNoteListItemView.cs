/*
 * Presents one invoice note as a list row. OnBind casts the item to a note and assigns it to
 * InvoiceNote. That setter replaces the row's bindings: the title shows who created the note, the
 * subtitle its description and the count slot its creation time in long date-time format. OnUnbind
 * assigns null, clearing the bindings before the base unbind.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class InvoiceNoteListItemView : ListMessageView
  {
    InvoiceNoteEntity _invoiceNote;
    public InvoiceNoteEntity InvoiceNote
    {
      get
      {
        return this._invoiceNote;
      }
      set
      {
        // Returns early when the same note is assigned again, so the existing bindings stay and no
        // change notification is raised.
        if (this._invoiceNote == value)
          return;
        this._invoiceNote = value;
        ((System.Collections.ObjectModel.Collection<Binding>)this.Bindings).Clear();
        // With a null note the bindings stay cleared, and the row is left with nothing bound to
        // it.
        if (value != null)
        {
          this.Bindings.Add("TitleText", (object) value, "CreatedBy", BindingMode.OneWay, (ITypeConverter) null, (object) null, false);
          this.Bindings.Add("SubTitleText", (object) value, "Description", BindingMode.OneWay, (ITypeConverter) null, (object) null, false);
          this.Bindings.Add("CountText", (object) value, "CreatedOn", BindingMode.OneWay, (ITypeConverter) new DateTimeToStringTypeConverter(DateTimeFormat.LongDateTime), (object) null, false);
        }
        this.RaisePropertyChanged("InvoiceNote");
      }
    }

    public InvoiceNoteListItemView(Context context)
      : base(context)
    {
      this.Initialize();
    }

    public InvoiceNoteListItemView(Context context, IAttributeSet attrs)
      : base(context, attrs)
    {
      this.Initialize();
    }

    protected InvoiceNoteListItemView(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
      this.Initialize();
    }

    public InvoiceNoteListItemView(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
      this.Initialize();
    }

    private void Initialize()
    {
    }

    protected override void OnBind(object item)
    {
      this.InvoiceNote = (InvoiceNoteEntity) item;
    }

    protected override void OnUnbind()
    {
      this.InvoiceNote = (InvoiceNoteEntity) null;
      base.OnUnbind();
    }
  }
}
