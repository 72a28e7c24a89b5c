/*
 * A list row for a customer note. It shows the author, the description and the creation date as
 * month-day-year through one-way bindings, and it rebinds whenever a different note is assigned.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class CustomerNoteListItemView : ListMessageView
    {
        private CustomerNoteEntity _customerNote;

        public CustomerNoteEntity CustomerNote
        {
            get { return _customerNote; }
            set
            {
                // Assigning the same note again keeps its bindings as they are.
                if (_customerNote == value)
                    return;

                _customerNote = value;

                // Old bindings are cleared so a recycled row no longer follows its previous note.
                // A null note leaves the row with no bindings.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("TitleText", value, "CreatedBy", LegacyBindingMode.OneWay);
                    LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.OneWay);
                    // CreatedOn goes through a converter that formats the date as month-day-year
                    // before it reaches the count text.
                    LegacyBindings.Add("CountText", value, "CreatedOn", LegacyBindingMode.OneWay, typeConverter: new DateTimeToStringTypeConverter(DateTimeFormat.MonthDayYear));
                }

                RaisePropertyChanged("CustomerNote");
            }
        }

        public CustomerNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public CustomerNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected CustomerNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public CustomerNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(Object item)
        {
            CustomerNote = (CustomerNoteEntity)item;
        }

        /// <summary>
        /// Clears the note, and with it the bindings, before the base unbind.
        /// </summary>
        protected override void OnUnbind()
        {
            CustomerNote = null;
            base.OnUnbind();
        }
    }
}
