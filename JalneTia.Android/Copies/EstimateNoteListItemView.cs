/*
 * Shows one estimate note as a list row. Binding a row casts the item and stores it through
 * EstimateNote, whose setter clears every binding and binds the title to the creator, the subtitle
 * to the description and the count slot to the creation time. Unbinding sets the note to null,
 * which clears the bindings before the base unbind runs.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class EstimateNoteListItemView : ListMessageView
    {
        public EstimateNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public EstimateNoteListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateNoteListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        private EstimateNoteEntity _estimateNote;
        public EstimateNoteEntity EstimateNote
        {
            get { return _estimateNote; }
            set
            {
                // Assigning the same note again returns here, so no bindings are rebuilt and no
                // change notice is raised.
                if (_estimateNote == value) return;
                _estimateNote = value;
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "CreatedBy", BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, "Description", BindingMode.OneWay);
                    // CreatedOn is shown as a short date plus a short time in the count slot, not
                    // as an amount.
                    Bindings.Add("CountText", value, "CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateAndShortTime));
                }
                RaisePropertyChanged("EstimateNote");
            }
        }

        protected override void OnBind(object item)
        {
            EstimateNote = (EstimateNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null runs the setter with no new bindings, so the reused row stops tracking
            // the old note.
            EstimateNote = null;
            base.OnUnbind();
        }
    }
}
