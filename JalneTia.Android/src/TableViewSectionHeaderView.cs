/*
 * Provides the default section header: a ListTextView whose content is replaced by the
 * tableview_section_header layout, with fixed ColorHelper colours, left alignment and a disabled
 * state. Every constructor runs Initialize, which inflates the layout and points TextView and the
 * accessory holders at views found in it. Only the text constructor passes its text on, so the
 * others leave Text null.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class TableViewSectionHeaderView : ListTextView
    {
        /// <summary>
        /// Reads and writes the inner TextView directly and raises PropertyChanged only on a real
        /// change, so TableViewSection can reassign it on every notification without repeated
        /// change events.
        /// </summary>
        public string Title
        {
            get { return TextView.Text; }
            set
            {
                if (value == TextView.Text)
                {
                    return;
                }

                TextView.Text = value;
                RaisePropertyChanged("Title");
            }
        }
        
        public TableViewSectionHeaderView(Context context, string text)
            : base(context, text)
        {
            Initialize(text);
        }

        public TableViewSectionHeaderView(Context context)
            : base(context)
        {
            Initialize();
        }

        public TableViewSectionHeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected TableViewSectionHeaderView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public TableViewSectionHeaderView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize(string text = null)
        {
            SetContentView(Resource.Layout.tableview_section_header);
            TextView = FindViewById<TextView>(Resource.Id.textView_text);
            Text = text;

            LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.contentHolder_leftAccessoryView);
            RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.contentHolder_rightAccessoryView);

            var backgroundColor = ColorHelper.Aluminium;
            // DisabledBackgroundColor gets the same colour because the view is disabled at the end
            // of this method.
            DisabledBackgroundColor = backgroundColor;
            BackgroundColor = backgroundColor;
            TextColor = ColorHelper.DuctTape;
            Gravity = GravityFlags.Left;
            IsEnabled = false;
        }
    }
}
