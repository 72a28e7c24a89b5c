/*
 * A list row that shows one supplier note: its creator as the title, its description as the
 * subtitle, and its creation time in the count slot formatted to the minute. OnBind and OnUnbind
 * both go through the SupplierNote setter, which swaps bindings and raises a change notification.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using JalneTia.Common;

namespace JalneTia
{
	public class SupplierNoteListItemView : ListMessageView
	{
		/// <summary>
		/// The JNI-handle constructor is used when the runtime wraps an existing Java view.
		/// </summary>
		protected SupplierNoteListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		private SupplierNoteEntity _supplierNote;
		public SupplierNoteEntity SupplierNote
		{
			get { return _supplierNote; }
			set
			{
				// Assigning the same note again keeps the current bindings and skips the
				// notification.
				if (_supplierNote == value)
					return;

				_supplierNote = value;

				// Old bindings are removed before new ones are added, so a reused row stops
				// following the previous note.
				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "CreatedBy", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.TwoWay);
					// The date converter turns CreatedOn into text using the DateAndTimeToMinutes
					// format.
					LegacyBindings.Add("CountText", value, "CreatedOn", LegacyBindingMode.TwoWay, new DateTimeToStringTypeConverter(DateTimeFormat.DateAndTimeToMinutes));
				}

				RaisePropertyChanged("SupplierNote");
			}
		}

        public SupplierNoteListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public SupplierNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public SupplierNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

        protected override void OnBind(object item)
        {
			SupplierNote = (SupplierNoteEntity) item;
        }

        protected override void OnUnbind()
        {
            // Setting null before the base unbind drops this row's bindings while it is detached.
            SupplierNote = null;

            base.OnUnbind();
        }
    }
}
