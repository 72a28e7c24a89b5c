/*
 * Presents one invoice payment as a list row. OnBind casts the item to a payment and assigns it to
 * InvoicePayment. That setter clears the row's bindings and, for a non-null payment, binds the
 * payment date, the payment method's description, the payment reference and the currency-formatted
 * amount. OnUnbind assigns null, so the row drops its bindings before the base unbind runs.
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
    public class InvoicePaymentListItemView : ListMessageView
  {
    InvoicePaymentEntity _invoicePayment;
    public InvoicePaymentEntity InvoicePayment
    {
      get
      {
        return this._invoicePayment;
      }
      set
      {
        // Re-assigning the same payment returns here without rebuilding bindings or raising a
        // change.
        if (this._invoicePayment == value)
          return;
        this._invoicePayment = value;
        ((System.Collections.ObjectModel.Collection<Binding>) this.Bindings).Clear();
        if (value != null)
        {
          // The title is the payment date, converted to a short date string.
          this.Bindings.Add("TitleText", (object) value, "PaymentDate", BindingMode.OneWay, (ITypeConverter) new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate), (object) null, false);
          // The dotted path reaches through the payment's linked payment method to read that
          // method's description for the subtitle.
          string propertyName = "InvoicePaymentMethod.Description";
          this.Bindings.Add("SubTitleText", (object) value, propertyName, BindingMode.OneWay, (ITypeConverter) null, (object) null, false);
          this.Bindings.Add("DetailText", (object) value, "PaymentRef", BindingMode.OneWay, (ITypeConverter) null, (object) null, false);
          // The amount goes through the currency converter, so the count slot shows it as money
          // rather than a raw number.
          this.Bindings.Add("CountText", (object) value, "Amount", BindingMode.OneWay, (ITypeConverter) new CurrencyToStringTypeConverter(), (object) null, false);
        }
        this.RaisePropertyChanged("InvoicePayment");
      }
    }

    public InvoicePaymentListItemView(Context context)
      : base(context)
    {
      this.Initialize();
    }

    public InvoicePaymentListItemView(Context context, IAttributeSet attrs)
      : base(context, attrs)
    {
      this.Initialize();
    }

    protected InvoicePaymentListItemView(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
      this.Initialize();
    }

    public InvoicePaymentListItemView(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
      this.Initialize();
    }

    private void Initialize()
    {
    }

    protected override void OnBind(object item)
    {
      this.InvoicePayment = (InvoicePaymentEntity) item;
    }

    protected override void OnUnbind()
    {
      this.InvoicePayment = (InvoicePaymentEntity) null;
      base.OnUnbind();
    }
  }
}
