/*
 * A list row that shows the Description of one BOMGroupEntity next to an arrow accessory. OnBind
 * and OnUnbind go through the BOMGroup setter, which swaps the text binding and raises a change
 * notification.
 */
using System;
using JalneTia.Common;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class BOMGroupListItemView : ListTextView
    {
		/// <summary>
		/// The JNI-handle constructor is used when the runtime wraps an existing Java view. It
		/// shares Initialize with the other constructors, so the arrow is set on every construction
		/// path.
		/// </summary>
		protected BOMGroupListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

        private BOMGroupEntity _bomGroup;
        public BOMGroupEntity BOMGroup
        {
            get { return _bomGroup; }
            set
            {
                // Reassigning the same group is a no-op, which keeps the current binding and skips
                // the change notification.
                if (_bomGroup == value)
                    return;

                _bomGroup = value;

                // Clearing first means a recycled row stops following the group it showed before.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("Text", value, "Description", LegacyBindingMode.TwoWay);
                }

                RaisePropertyChanged("BOMGroup");
            }
        }

        public BOMGroupListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public BOMGroupListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public BOMGroupListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            BOMGroup = (BOMGroupEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null before the base unbind removes this row's binding while the view is
            // detached.
            BOMGroup = null;

            base.OnUnbind();
        }
    }
}
