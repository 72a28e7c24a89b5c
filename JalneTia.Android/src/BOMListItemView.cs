/*
 * A list row that shows the Description of one BOMEntity. OnBind and OnUnbind route through the
 * BOM setter, which replaces the text binding and raises a change notification. No accessory is
 * set, so the row shows whatever its base gives by default.
 */
using System;
using JalneTia.Common;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class BOMListItemView : ListTextView
    {
		/// <summary>
		/// The JNI-handle constructor is used when the runtime wraps an existing Java view.
		/// </summary>
		protected BOMListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

        private BOMEntity _bom;
        public BOMEntity BOM
        {
            get { return _bom; }
            set
            {
                // Reference equality: binding the same BOM again leaves the existing binding
                // untouched.
                if (_bom == value)
                    return;

                _bom = value;

                // Removing the old binding first keeps a reused row from following a previous BOM.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("Text", value, "Description", LegacyBindingMode.TwoWay);
                }

                RaisePropertyChanged("BOM");
            }
        }

        public BOMListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public BOMListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public BOMListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            
        }

        protected override void OnBind(object item)
        {
            BOM = (BOMEntity)item;
        }

        protected override void OnUnbind()
        {
            // Clearing the BOM before the base unbind removes the binding while this row still
            // owns it.
            BOM = null;

            base.OnUnbind();
        }
    }
}
