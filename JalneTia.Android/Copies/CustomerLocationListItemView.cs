/*
 * Shows one customer location as a row in a recycler list by binding the inherited title, detail
 * and count text to the location's name, formatted address and phone number. Rows are reused, so
 * OnBind hands each row its item through the CustomerLocation property, which drops the row's
 * previous bindings before adding the new ones.
 */
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace JalneTia
{
    public class CustomerLocationListItemView : ListMessageView
    {
        private CustomerLocationEntity _customerLocation;
        public CustomerLocationEntity CustomerLocation
        {
            get
            {
                return _customerLocation;
            }
            set
            {
                // Setting the value the row already holds returns early, so the existing bindings
                // are kept and no change notification is raised.
                if (_customerLocation == value) return;

                _customerLocation = value;

                // Old bindings are cleared first; without this a reused row would still follow the
                // location it showed before.
                Bindings.Clear();

                // A null location leaves the row with no bindings at all.
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "LocationName");
                    Bindings.Add("DetailText", value, "FormattedAddress");
                    Bindings.Add("CountText", value, "PhoneNumber");
                }

                RaisePropertyChanged("Job");
            }
        }

        #region Constructors

        public CustomerLocationListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public CustomerLocationListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected CustomerLocationListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public CustomerLocationListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // The recycler passes an untyped item, so an item of any other type throws
            // InvalidCastException here, while null is passed through to the setter.
            CustomerLocation = (CustomerLocationEntity)item;
        }
    }
}
