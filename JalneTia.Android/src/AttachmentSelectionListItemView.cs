/*
 * A tickable list row for one selectable attachment. Once bound to an ItemSelection, the row title
 * follows the item's DisplayName, the tick follows the selection's IsSelected, and a fixed icon is
 * shown. OnBind and OnUnbind both go through the AttachmentParamsSelection setter, so clearing and
 * rebinding happen in one place.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using JalneTia.Common;

namespace JalneTia
{
	public class AttachmentSelectionListItemView : ListTickMessageView
	{
		/// <summary>
		/// The JNI-handle constructor is used when the runtime wraps an existing Java view. It runs
		/// the same Initialize as the other constructors.
		/// </summary>
		protected AttachmentSelectionListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		private ItemSelection<AttachmentParams> _attachmentParamsSelection;
		public ItemSelection<AttachmentParams> AttachmentParamsSelection
		{
			get { return _attachmentParamsSelection; }
			set
			{
				// This is a reference comparison: assigning the same selection again keeps the
				// current bindings and icon as they are.
				if (_attachmentParamsSelection == value)
					return;

				_attachmentParamsSelection = value;

				// Old bindings are removed before new ones are added, so a reused row stops
				// following the item it showed before.
				LegacyBindings.Clear();

				// The icon is cleared first, so binding null leaves a row with no icon.
				LeftAccessoryImage = null;

				if (value != null)
				{
					LegacyBindings.Add("TitleText", value.Item, "DisplayName", LegacyBindingMode.TwoWay);
					LegacyBindings.Add("IsChecked", value, "IsSelected");

					LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.jobs_tab_icon);
				}

				RaisePropertyChanged("Estimate");
			}
		}

        public AttachmentSelectionListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public AttachmentSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public AttachmentSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			
		}

        protected override void OnBind(object item)
        {
            AttachmentParamsSelection = (ItemSelection<AttachmentParams>)item;
        }

        /// <summary>
        /// Setting the selection to null before the base unbind drops this row's bindings and icon
        /// while the row is still being detached.
        /// </summary>
        protected override void OnUnbind()
        {
            AttachmentParamsSelection = null;

            base.OnUnbind();
        }
    }
}
