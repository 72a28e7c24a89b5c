/*
 * Shows a job template note as a list row with its author, description and short creation date,
 * plus a right arrow. Binding and unbinding go through the JobTemplateNote property, which swaps
 * the row's bindings over to the new note.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Mellatra.Core;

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
				// Setting the same note again is a no-op, which avoids rebuilding the bindings.
				if (_jobTemplateNote == value)
					return;

				_jobTemplateNote = value;
				// The old bindings are cleared first, so a recycled row stops tracking the
				// previous note before it binds the new one.
				this.LegacyBindings.Clear();
				if (value != null)
				{
					this.LegacyBindings.Add("TitleText", value, "CreatedBy");
					this.LegacyBindings.Add("SubTitleText", value, "Description");
					this.LegacyBindings.Add("CountText", value, "CreatedOn", new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate));
				}

				RaisePropertyChanged("JobTemplateNote");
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

		protected JobTemplateNoteListItemView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public JobTemplateNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind(object item)
		{
			// The cast throws if the list hands over anything other than a JobTemplateNoteEntity.
			JobTemplateNote = (JobTemplateNoteEntity)item;
		}

		protected override void OnUnbind()
		{
			// Setting the note to null clears the bindings before the base class finishes
			// unbinding.
			JobTemplateNote = null;

			base.OnUnbind();
		}
	}
}
