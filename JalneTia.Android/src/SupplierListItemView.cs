/*
 * A list row that shows one supplier across four text slots: name as the title, contact as the
 * subtitle, formatted physical address as the detail and phone number as the count. Binding goes
 * through the Supplier setter, which swaps the bindings and raises a change notification. Every
 * constructor sets a minimum row height.
 */
using System;
using JalneTia.Common;
using Android.Content;
using Android.Util;

namespace JalneTia
{
	public class SupplierListItemView : ListMessageView
	{
		/// <summary>
		/// The JNI-handle constructor is used when the runtime wraps an existing Java view, and it
		/// still applies the minimum height.
		/// </summary>
		protected SupplierListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		private SupplierEntity _supplier;

		public SupplierEntity Supplier
		{
			get { return _supplier; }
			set
			{
				// Assigning the same supplier again keeps the current bindings and sends no
				// notification.
				if (_supplier == value)
					return;

				_supplier = value;

				// Old bindings are removed before new ones are added, so a reused row stops
				// showing the previous supplier's fields.
				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "SupplierName", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("SubTitleText", value, "Contact", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("DetailText", value, "FormattedPhysicalAddress", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("CountText", value, "PhoneNumber", LegacyBindingMode.TwoWay);
				}

				RaisePropertyChanged("Supplier");
			}
		}


        public SupplierListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public SupplierListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public SupplierListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			// SetMinimumHeight takes pixels, so the value 50 is passed through DipsToPixels first.
			SetMinimumHeight(this.Context.DipsToPixels(50));
		}

        protected override void OnBind(object item)
        {
			// An item that is not a SupplierEntity throws an InvalidCastException here, while a
			// null item just clears the bindings.
			Supplier = (SupplierEntity) item;
        }
    }
}
