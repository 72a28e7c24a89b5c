/*
 * A tick row that acts as one option of a radio group. Clicking it checks this row and unchecks
 * every other ListRadioTickView among the child views of its parent ListView.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class ListRadioTickView : ListTickView
    {
        public ListRadioTickView(Context context, string text) : base(context)
        {
            Initialize();
            // The text is applied after Initialize has run.
            Text = text;
        }

        public ListRadioTickView(Context context) : base(context)
        {
            Initialize();
        }

        public ListRadioTickView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListRadioTickView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListRadioTickView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// The base OnItemClick is not called, so clicking a row that is already checked leaves it
        /// checked.
        /// </summary>
        protected override void OnItemClick()
        {
            // Walks the child views of the ListView that FindParentOfType returns; child views
            // that are not ListRadioTickView are left untouched.
            foreach (var childView in this.FindParentOfType<ListView>().GetChildViews())
            {
                if (childView is ListRadioTickView tickView)
                {
                    tickView.IsChecked = tickView == this;
                }
            }
        }
    }
}
