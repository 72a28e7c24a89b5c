/*
 * Shows one job-template note as a list row: the author as title, the description as subtitle, and
 * the creation date and time in the count slot. OnBind passes the item to the JobTemplateNote
 * setter, which rebuilds the bindings. OnUnbind sets it back to null, so the bindings are cleared
 * before the base class unbinds.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class JobTemplateNoteListItemView : ListMessageView
    {
        private JobTemplateNoteEntity _jobTemplateNote;

        public JobTemplateNoteEntity JobTemplateNote
        {
            get { return _jobTemplateNote; }
            set
            {
                // Setting the same note again returns early, without rebinding or raising a
                // change.
                if (_jobTemplateNote == value) return;
                _jobTemplateNote = value;

                // Cleared even when the new value is null, so a recycled row stops following its
                // old note; the displayed text is not reset here.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "CreatedBy", BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, "Description", BindingMode.OneWay);
                    Bindings.Add(
                        "CountText", value, "CreatedOn",
                        BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DDMMYYYYTimeStandard));
                }
                RaisePropertyChanged(() => JobTemplateNote);
            }
        }

        public JobTemplateNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobTemplateNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobTemplateNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTemplateNoteListItemView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // A non-null item of any other type makes this cast throw.
            JobTemplateNote = (JobTemplateNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null first removes this row's bindings before the base class runs its own
            // unbinding.
            JobTemplateNote = null;
            base.OnUnbind();
        }
    }
}
