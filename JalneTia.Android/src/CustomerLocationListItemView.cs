/*
 * A list row for a customer location. It binds the row's title to the location name, its detail to
 * the formatted address and its count text to the phone number, all one-way, and rebinds each time
 * OnBind hands it a new entity.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class CustomerLocationListItemView : ListMessageView
    {
        private CustomerLocationEntity _customerLocation;

        public CustomerLocationEntity CustomerLocation
        {
            get { return _customerLocation; }
            set
            {
                // Assigning the same instance again does nothing, which avoids clearing and
                // recreating identical bindings.
                if (_customerLocation == value)
                    return;

                _customerLocation = value;

                // Bindings to the previous entity are dropped first, so a recycled row stops
                // following the location it showed before. A null value leaves the row with no
                // bindings.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("TitleText", value, "LocationName", LegacyBindingMode.OneWay);
                    LegacyBindings.Add("DetailText", value, "FormattedAddress", LegacyBindingMode.OneWay);
                    LegacyBindings.Add("CountText", value, "PhoneNumber", LegacyBindingMode.OneWay);
                }

                // Raised on every real change, including a change to null.
                RaisePropertyChanged("CustomerLocation");
            }
        }

        public CustomerLocationListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public CustomerLocationListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected CustomerLocationListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public CustomerLocationListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Holds no setup; every constructor calls it so all creation paths stay uniform.
        /// </summary>
        private void Initialize()
        {
        }

        protected override void OnBind(Object item)
        {
            CustomerLocation = (CustomerLocationEntity)item;
        }
    }
}
