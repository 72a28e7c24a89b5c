/*
 * Displays one job note as a list row: author as the title, description as the subtitle and
 * creation time in the count slot. OnBind sets JobNote, whose setter rebuilds the bindings, and
 * OnUnbind clears it before calling the base unbind.
 */
using System;

using Android.Runtime;
using Android.Util;
using Android.Content;

namespace JalneTia
{
    public class JobNoteListItemView : ListMessageView
    {
        private JobNoteEntity _jobNote;
        public JobNoteEntity JobNote
        {
            get
            {
                return _jobNote;
            }
            set
            {
                // Assigning the current note again does nothing, which avoids rebuilding bindings
                // for the same item.
                if (_jobNote == value)
                    return;
                
                _jobNote = value;

                // Bindings to the previous note are removed first, so a recycled row never updates
                // from the old entity.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add("TitleText", value, "CreatedBy");
                    Bindings.Add("SubTitleText", value, "Description");
                    // CreatedOn is shown one way, formatted with weekday, date and time.
                    Bindings.Add("CountText", value, "CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.WeekdayDateAndTime));
                }

                RaisePropertyChanged("JobNote");
            }
        }

        public JobNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }
        public JobNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        protected JobNoteListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }
        public JobNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Every row shows a right-arrow accessory.
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            JobNote = (JobNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            JobNote = null;

            base.OnUnbind();
        }

    }
}
