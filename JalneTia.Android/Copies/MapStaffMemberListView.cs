/*
 * Renders one staff member as a list row. Assigning StaffMember clears the old bindings, sets the
 * title to the member's full name and binds the count and detail texts to the member's location
 * captions. It also colours the title and count through GetTextColor: gray when HasLocation is
 * false, the Blueprint colour when it is true.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace JalneTia
{
	public class MapStaffMemberListView : ListMessageView
	{
	    StaffMemberEntity _staffMember;
        public StaffMemberEntity StaffMember
		{
            get { return _staffMember; }
			set
            {
                // Reassigning the same member does nothing, so no bindings are rebuilt and no
                // change notification is raised.
                if (_staffMember == value)
                    return;

			    _staffMember = value;

                // This runs before the null check, so setting null leaves the row with no bindings
                // to the previous member.
                Bindings.Clear();
				if (value != null)
				{
					TitleText = _staffMember.FullName;
				    Bindings.Add("CountText", _staffMember, "HasLocationCaption");
				    Bindings.Add("DetailText", _staffMember, "LocationDetailsCaption");
					TitleTextView.SetTextColor(GetTextColor(_staffMember.HasLocation));
					CountTextView.SetTextColor(GetTextColor(_staffMember.HasLocation));
				}

                RaisePropertyChanged("StaffMember");
			}
		}

		#region Constructors

		public MapStaffMemberListView(Context context) : base(context)
		{
			Initialize();
		}

		public MapStaffMemberListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

        public MapStaffMemberListView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
			Initialize();
        }

		public MapStaffMemberListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
            BackgroundColor = ColorHelper.White;
		}

		#endregion

		#region Methods

		public Color GetTextColor(bool hasLocation)
		{
			if (!hasLocation)
				return Color.Gray;
	        
            return ColorHelper.Blueprint;
		}

		#endregion
	}
}
