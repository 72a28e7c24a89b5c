/*
 * List row for a job note. OnBind casts the item and assigns JobNote. The setter clears the row's
 * bindings, then binds the creator as title, the description as subtitle, and the creation time as
 * a date-time word in the count text. OnUnbind assigns null to drop the bindings before the base
 * unbind.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class JobNoteListItemView : ListMessageView
    {
        JobNoteEntity _jobNote;

        public JobNoteEntity JobNote
        {
            get { return _jobNote; }
            set
            {
                // Returns early for the same note, so bindings are not rebuilt and no change is
                // raised.
                if (_jobNote == value) return;
                _jobNote = value;

                // Clears bindings to any previous note first, so a reused row stops updating from
                // it.
                this.LegacyBindings.Clear();
                if (value != null)
                {
                    this.LegacyBindings.Add("TitleText", value, "CreatedBy", LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.OneWay);
                    // The creation time is shown in the DateTimeWord format.
                    this.LegacyBindings.Add("CountText", value, "CreatedOn",   LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter( DateTimeFormat.DateTimeWord ));                   
                }

                this.RaisePropertyChanged("JobNote");
            }
        }

        public JobNoteListItemView(Context context) 
            : base(context)
        {
            Initialize();
        }

        public JobNoteListItemView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
        }

        protected JobNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobNoteListItemView(Context context, IAttributeSet attrs, int defStyle) 
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // Throws for items that are not a JobNoteEntity; a null item clears the row.
            this.JobNote = (JobNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            // The note's bindings are cleared before base.OnUnbind runs.
            this.JobNote = null;
            base.OnUnbind();
        }
    }
}
