/*
 * Radio-style tick row: a click checks this row and unchecks every other ListRadioTickMessageView
 * among the children of the nearest parent ListView. Unlike the base class it never toggles, so
 * clicking a checked row leaves it checked, and it does not look at IsDone.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
    public class ListRadioTickMessageView : ListTickMessageView
    {
        public ListRadioTickMessageView(Context context)
            : base(context)
        {
            Initialize();
        }

        public ListRadioTickMessageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected ListRadioTickMessageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListRadioTickMessageView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        // Called when item is clicked
        protected override void OnItemClick()
        {
            // Update sibling views, unchecking all except this one
            var siblingViews = this.FindParentOfType<ListView>().GetChildViews();

            foreach (var siblingView in siblingViews)
            {
                var siblingRadioTickMessageView = siblingView as ListRadioTickMessageView;

                // Other view types among the siblings are skipped; the setter's equality guard
                // means rows already in the right state raise nothing.
                if (siblingRadioTickMessageView != null)
                    siblingRadioTickMessageView.IsChecked = (siblingRadioTickMessageView == this);
            }
        }
    }
}
