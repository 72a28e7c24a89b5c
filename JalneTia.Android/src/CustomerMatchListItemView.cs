/*
 * A list row for one customer in a match list, showing name, phone number, physical address and
 * email. A row arrow and up to four detail lines are set at creation. Assigning a customer
 * replaces the earlier bindings, and unbinding clears the customer.
 */
using System;
using A = Android;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
	public class CustomerMatchListItemView : ListMessageView
	{
		private CustomerEntity _customer;

		public CustomerEntity Customer
		{
			get { return _customer; }
			set
			{
				// Skips the rebind when the same customer is assigned again.
				if (_customer == value)
					return;

				_customer = value;

				// Clears the old customer's bindings before any new ones are added, so a reused
				// row never shows values from two customers.
				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("TitleText", _customer, "CustomerName");
					LegacyBindings.Add("SubTitleText", _customer, "PhoneNumber");
					LegacyBindings.Add("DetailText", _customer, "FormattedPhysicalAddress");
					LegacyBindings.Add("ExtraDetailText", _customer, "Email");
				}

				RaisePropertyChanged("Customer");
			}
		}

		public CustomerMatchListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public CustomerMatchListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected CustomerMatchListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public CustomerMatchListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
            // Lets a multi-line physical address show up to four lines before it is cut off.
            DetailTextMaxLines = 4;
		}

		protected override void OnBind(object item)
		{
			Customer = (CustomerEntity)item;
		}

        /// <summary>
        /// Setting Customer to null clears the bindings before the base unbind, so the released row
        /// keeps no link to the entity.
        /// </summary>
        protected override void OnUnbind()
        {
            Customer = null;
            base.OnUnbind();
        }
    }
}
