/*
 * Shows one customer as a list row and binds the row's title, subtitle, detail and count text to
 * the customer's name, contact, formatted address and phone number.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
	public class CustomerListItemView : ListMessageView
	{
		private CustomerEntity _customer;

		public CustomerEntity Customer
		{
			get { return _customer; }
			// Setting the same instance does nothing. Any other value clears the old bindings
			// first. A null customer adds no new bindings but still raises the change
			// notification.
			set
			{
				if (_customer == value)
				{
					return;
				}

				_customer = value;

				Bindings.Clear();
				if (value != null)
				{
					Bindings.Add("TitleText", value, "CustomerName");
					Bindings.Add("SubTitleText", value, "Contact");
					Bindings.Add("DetailText", value, "FormattedPhysicalAddress");
					Bindings.Add("CountText", value, "PhoneNumber");
				}
				RaisePropertyChanged("Customer");
			}
		}

		public CustomerListItemView (Context context)
			: base(context)
		{
			Initialize();
		}

		public CustomerListItemView (Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		protected CustomerListItemView (IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Initialize();
		}

		public CustomerListItemView (Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// Called from every constructor, so each row is at least 50 dp high, converted to pixels
		/// for the current display.
		/// </summary>
		private void Initialize()
		{
			SetMinimumHeight(Context.DipsToPixels(50));
		}

		/// <summary>
		/// A non-null item that is not a CustomerEntity makes the cast throw InvalidCastException.
		/// </summary>
		protected override void OnBind(object item)
		{
			Customer = (CustomerEntity)item;
		}
	}
}
