/*
 * Shows a staff member's full name beside an avatar glyph in a row that is disabled.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class StaffMemberListItemView : ListTextView
	{
		StaffMemberEntity _staffMember;

		public StaffMemberEntity StaffMember
		{
			get
			{
				return _staffMember;
			}
			set
			{
				// Assigning the same staff member again is a no-op. Otherwise the old bindings are
				// cleared, and a non-null member gets its FullName bound to Text.
				if (_staffMember == value)
				{
					return;
				}

				_staffMember = value;

				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("Text", value, "FullName");
				}

				RaisePropertyChanged("StaffMember");
			}
		}
		
		public StaffMemberListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public StaffMemberListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected StaffMemberListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{ 
			Initialize();
		}

		public StaffMemberListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{ 
			Initialize();
		}

		void Initialize()
		{
			LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.avatar_glyph);
			// Turns the row off with IsEnabled set to false.
			IsEnabled = false;	
		}

		protected override void OnBind(object item)
		{
			StaffMember = (StaffMemberEntity)item;
		}

		protected override void OnUnbind()
		{
			StaffMember = null;
			base.OnUnbind();
		}
	}
}
