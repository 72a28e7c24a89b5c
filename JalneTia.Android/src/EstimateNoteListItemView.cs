/*
 * Displays one estimate note as a list row: author as title, description as subtitle, and creation
 * time, formatted as date and time, in the count slot. OnBind casts the list item and assigns it
 * to EstimateNote, which clears and rebuilds the bindings. OnUnbind sets it to null, leaving the
 * row unbound before the base unbind.
 */
using System;
using Android.Content;

namespace JalneTia
{
    public class EstimateNoteListItemView :
		ListMessageView
    {
		#region Private Fields

		private EstimateNoteEntity _estimateNote;

		#endregion

		#region Public Properties

		public EstimateNoteEntity EstimateNote
		{
			get => _estimateNote;
			set
			{
				// The same note assigned twice causes no rebinding.
				if(_estimateNote == value)
				{
					return;
				}

				_estimateNote = value;

				// Bindings to a previous note are removed before new ones are added, so recycled
				// rows show only the current note.
				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "CreatedBy", LegacyBindingMode.OneWay);
					LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.OneWay);
					// The date converter uses DateTimeFormat.DateTime, so both the date and the
					// time are shown.
					LegacyBindings.Add("CountText", value, "CreatedOn",
						LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DateTime));
				}

				RaisePropertyChanged("EstimateNote");
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public EstimateNoteListItemView(Context context) : base(context)
        {
			Initialize();
        }

        /// <summary>
        /// Need this to create controls in XML.
        /// </summary>
        public EstimateNoteListItemView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
			Initialize();
        }

		protected EstimateNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

        public EstimateNoteListItemView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
			Initialize();
        }

		#endregion

		#region Private Methods

		private void Initialize()
		{
		}

		#endregion

		#region Protected Methods

		protected override void OnBind(object item)
		{
			// Only EstimateNoteEntity items are valid; anything else fails the cast.
			EstimateNote = (EstimateNoteEntity)item;
		}

		protected override void OnUnbind()
		{
			// Nulling the note clears its bindings before the base class unbinds.
			EstimateNote = null;

			base.OnUnbind();
		}

		#endregion
	}
}
