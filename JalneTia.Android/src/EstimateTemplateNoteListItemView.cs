/*
 * Displays one estimate template note as a list row: CreatedBy in the title, Description in the
 * subtitle, and CreatedOn in the count text, formatted to millisecond precision. All of these
 * bindings are one-way. They are rebuilt by the EstimateTemplateNote setter, which both OnBind and
 * OnUnbind call.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Util;

namespace JalneTia
{
	public class EstimateTemplateNoteListItemView : ListMessageView
	{
		private EstimateTemplateNoteEntity _estimateTemplateNote;
		public EstimateTemplateNoteEntity EstimateTemplateNote
		{
			get { return _estimateTemplateNote; }
			set
			{
				// Assigning the same note again returns without rebinding or raising a change.
				if (_estimateTemplateNote == value)
					return;

				_estimateTemplateNote = value;

				// Clearing before adding keeps a reused row from still tracking its previous note.
				// Null leaves the row unbound.
				this.LegacyBindings.Clear();
				if (value != null)
				{
					this.LegacyBindings.Add("TitleText", value, "CreatedBy", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("CountText", value, "CreatedOn", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Millisecond));
				}

				RaisePropertyChanged(nameof(EstimateTemplateNote));
			}
		}

		public EstimateTemplateNoteListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public EstimateTemplateNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateTemplateNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateTemplateNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{

		}

		protected override void OnBind(object item)
		{
			this.EstimateTemplateNote = (EstimateTemplateNoteEntity)item;
		}

		protected override void OnUnbind()
		{
			// Assigning null clears this row's bindings before the base class runs its own unbind
			// steps.
			this.EstimateTemplateNote = null;
			base.OnUnbind();
		}
	}
}
