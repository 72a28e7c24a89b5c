/*
 * Presents one invoice line as a row in a message-style list. OnBind casts the item to an invoice
 * line and assigns it to InvoiceLine. That setter rebuilds the row's one-way bindings: item code
 * as title, description as subtitle, the quantity-and-price caption as detail and the
 * currency-formatted amount in the count slot. OnUnbind assigns null, which clears those bindings
 * before the base unbind runs.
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
    public class InvoiceLineListItemView : ListMessageView
  {
    InvoiceLineEntity _invoiceLine;
    public InvoiceLineEntity InvoiceLine
    {
      get
      {
        return this._invoiceLine;
      }
      set
      {
        // Assigning the same line again returns here, so the bindings are not rebuilt and no
        // change is raised.
        if (this._invoiceLine == value)
          return;
        this._invoiceLine = value;
        ((System.Collections.ObjectModel.Collection<Binding>) this.Bindings).Clear();
        // The earlier bindings are already cleared at this point, so a reused row never keeps
        // showing a previous line. A null line leaves the row without bindings.
        if (value != null)
        {
          this.Bindings.Add("TitleText", (object) value, "ItemCode", BindingMode.OneWay, (ITypeConverter) null, (object) null, false);
          this.Bindings.Add("SubTitleText", (object) value, "Description", BindingMode.OneWay, (ITypeConverter) null, (object) null, false);
          this.Bindings.Add("DetailText", (object) value, "QuantityAndPriceCaption", BindingMode.OneWay, (ITypeConverter) null, (object) null, false);
          this.Bindings.Add("CountText", (object) value, "Amount", BindingMode.OneWay, (ITypeConverter) new CurrencyToStringTypeConverter(), (object) null, false);
        }
        this.RaisePropertyChanged("InvoiceLine");
      }
    }

    public InvoiceLineListItemView(Context context)
      : base(context)
    {
      this.Initialize();
    }

    public InvoiceLineListItemView(Context context, IAttributeSet attrs)
      : base(context, attrs)
    {
      this.Initialize();
    }

    protected InvoiceLineListItemView(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
      this.Initialize();
    }

    public InvoiceLineListItemView(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
      this.Initialize();
    }

    private void Initialize()
    {
    }

    protected override void OnBind(object item)
    {
      this.InvoiceLine = (InvoiceLineEntity) item;
    }

    protected override void OnUnbind()
    {
      this.InvoiceLine = (InvoiceLineEntity) null;
      base.OnUnbind();
    }
  }
}
