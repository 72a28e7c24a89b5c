/*
 * A list row that shows a supplier's name, contact, formatted physical address and phone number in
 * its title, subtitle, detail and count slots. OnBind passes the item to the Supplier setter,
 * which replaces the bindings and raises a change notification.
 */
using System;
using JalneTia.Common;
using Android.Content;
using Android.Util;

namespace JalneTia
{
	public class SupplierMessageView : ListMessageView
	{
		/// <summary>
		/// The JNI-handle constructor is used when the runtime wraps an existing Java view.
		/// </summary>
		protected SupplierMessageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		private SupplierEntity _supplier;
		public SupplierEntity Supplier
		{
			get { return _supplier; }
			set
			{
				// Reference equality: rebinding the same supplier changes nothing.
				if (_supplier == value)
					return;

				_supplier = value;

				// Clearing first keeps a recycled row from following an earlier supplier.
				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "SupplierName", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("SubTitleText", value, "Contact", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("DetailText", value, "FormattedPhysicalAddress", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("CountText", value, "PhoneNumber", LegacyBindingMode.TwoWay);
				}

				RaisePropertyChanged("Job");
			}
		}

        public SupplierMessageView(Context context) : base(context)
		{
			Initialize();
		}

		public SupplierMessageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public SupplierMessageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

        protected override void OnBind(object item)
        {
			// The cast expects a SupplierEntity; a null item leaves the row with no bindings.
			Supplier = (SupplierEntity) item;
        }
    }
}
