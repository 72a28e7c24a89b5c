/*
 * Shows one selectable attachment row in a list. When the list binds an item, the row ties its
 * title to the attachment's file name and its tick state to the selection flag. When the row is
 * unbound, it drops those bindings and the icon. All of this runs through the
 * AttachmentParamsSelection setter, which OnBind and OnUnbind only assign.
 */
using Android.Content;
using Android.Util;

namespace JalneTia
{
	public class AttachmentSelectionListItemView : ListTickMessageView
	{
		#region Private member variables

		private ItemSelection<AttachmentParams> _attachmentParamsSelection;

		#endregion

		#region Public properties

		public ItemSelection<AttachmentParams> AttachmentParamsSelection
		{
			get { return _attachmentParamsSelection; }
			set
			{
				// Assigning the same selection again returns early, so bindings are not rebuilt
				// and no change notice is raised.
				if (_attachmentParamsSelection == value)
					return;

				_attachmentParamsSelection = value;
				// Old bindings are cleared before new ones are added, so the previous item can no
				// longer update this reused row; with null the row is left with no bindings and no
				// icon.
				Bindings.Clear();
				LeftAccessoryImage = null;

				if (value != null)
				{
					// The title follows FileName one way only; the tick state uses the default
					// binding mode against IsSelected.
					Bindings.Add("TitleText", value.Item, "FileName", BindingMode.OneWay);
					Bindings.Add("IsChecked", value, "IsSelected");
					LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.icn_attach_form);
				}

				RaisePropertyChanged("AttachmentParamsSelection");
			}
		}

		#endregion

		#region Constructors

		public AttachmentSelectionListItemView(Context context)
			: base(context)
		{
			Initialize();
		}

		public AttachmentSelectionListItemView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		protected AttachmentSelectionListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Initialize();
		}
		
		public AttachmentSelectionListItemView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		#endregion
		
		private void Initialize()
		{
		}

		/// <summary>
		/// Called when the list item view is bound to the given item.
		/// </summary>
		/// <param name="item">item being bound; System.Object.</param>
		protected override void OnBind(object item)
		{
			// A null item passes the cast and clears the row; an item of any other type makes the
			// cast throw.
			AttachmentParamsSelection = (ItemSelection<AttachmentParams>)item;
		}

		/// <summary>
		/// Called when the list item view is unbound to the given item.
		/// </summary>
		protected override void OnUnbind()
		{
			AttachmentParamsSelection = null;
			base.OnUnbind();
		}
	}
}
