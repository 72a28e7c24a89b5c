/*
 * Extends the labelled text row with a bar of staff avatars, and decides which of text, hint and
 * avatars to show from how many staff members are set. Setting StaffMemberEntities raises a change
 * and rebuilds the avatar bar. Setting Text raises TextChanged, which re-applies the same
 * visibility rules while the view is attached. Initialize inflates this class's layout and fills
 * the base class's view properties before any list is applied.
 */
namespace JalneTia
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using Android.Content;
	using Android.Graphics;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Widget;

	using Xamarin.Forms.Internals;
	#endregion

	public class ListLabelledTextViewWithAvatar : ListLabelledTextView
	{
		#region Private Members
		private AvatarBar _avatarBar;
		private List<StaffMemberEntity> _staffMemberEntities;
		#endregion

		#region Public Properties
		public List<StaffMemberEntity> StaffMemberEntities
		{
			get
			{
				return _staffMemberEntities;
			}
			set
			{
				// This compares references, so changing the same list in place and assigning it
				// again does not refresh the avatars.
				if (_staffMemberEntities == value)
				{
					return;
				}
				_staffMemberEntities = value;
				RaisePropertyChanged();
				UpdateAvatars();
			}
		}

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set 
            {
                base.Text = value;
				// After the base setter runs, RaiseTextChanged lets OnTextChanged re-apply the
				// avatar-based visibility.
				this.RaiseTextChanged();
			}
		}

        /// <summary>
        /// Read only when visibility or avatars are refreshed. Changing it alone does not rebuild
        /// the bar.
        /// </summary>
        public int CountOfAvatarToDisplay { get; set; } = 3;
		#endregion

		#region Constructors
		public ListLabelledTextViewWithAvatar(Context context, string labelText) : base(context)
		{
			Initialize();
			LabelText = labelText;
		}

        public ListLabelledTextViewWithAvatar(Context context, string labelText, List<StaffMemberEntity> staffMemberEntities) : base(context, labelText)
        {
            Initialize(staffMemberEntities);
            // LabelText is set again after Initialize has inflated this class's layout and looked
            // up its label view.
            LabelText = labelText;
        }

        public ListLabelledTextViewWithAvatar(Context context) : base(context)
        {
            Initialize();
        }

        public ListLabelledTextViewWithAvatar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListLabelledTextViewWithAvatar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListLabelledTextViewWithAvatar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
		#endregion

		#region Initialization
		private void Initialize(List<StaffMemberEntity> staffMemberEntities = null)
		{
			// The list is set once the views are looked up, so UpdateAvatars fills this layout's
			// avatar bar. The constructors that pass no list leave it unset.
			SetContentView(Resource.Layout.ListLabelledTextViewWithAvatar);
            HookUpViewElements();
            StaffMemberEntities = staffMemberEntities;
		}

        private void HookUpViewElements()
        {
            LinearLayoutContent = this.FindViewById<LinearLayout>(Resource.Id.LinearLayoutContent);
            TextViewText = FindViewById<TextView>(Resource.Id.TextViewText);
			TextViewHint = FindViewById<TextView>(Resource.Id.TextViewHint);
			LabelTextView = FindViewById<TextView>(Resource.Id.LabelTextView);
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.LeftAccessoryViewHolder);
			RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.RightAccessoryViewHolder);
			ErrorView = FindViewById<ErrorView>(Resource.Id.ErrorView);
            _avatarBar = FindViewById<AvatarBar>(Resource.Id.AvatarBar);
        }
		protected override void OnAttachedToWindow()
		{
            // Subscribed before the base attach and removed before the base detach, so the handler
            // is live only while the view is attached.
            TextChanged += this.OnTextChanged;
			base.OnAttachedToWindow();
		}
        protected override void OnDetachedFromWindow()
        {
            TextChanged -= this.OnTextChanged;
            base.OnDetachedFromWindow();
        }
		private void OnTextChanged(Object sender, EventArgs e)
        {
            this.UpdateTextViewsVisibility();
        }

        private void UpdateTextViewsVisibility()
        {
            if (this._staffMemberEntities != null && this._staffMemberEntities.Any())
            {
                // With CountOfAvatarToDisplay at 3: one member shows the text with an empty bar,
                // two or three members show only avatars, and five show the text plus three
                // avatars. The hint is hidden whenever any member is set.
                if(this._staffMemberEntities.Count == 1 || this._staffMemberEntities.Count > CountOfAvatarToDisplay)
                {
                    TextViewText.Visibility = ViewStates.Visible;
                } 
                else
                {
                    TextViewText.Visibility = ViewStates.Gone;
                }
                TextViewHint.Visibility = ViewStates.Gone;
			}
			else
			{
				// With no members, the content weight sum becomes 5 and only the hint shows.
				LinearLayoutContent.WeightSum = 5;
				TextViewText.Visibility = ViewStates.Gone;
				TextViewHint.Visibility = ViewStates.Visible;
			}
			return;
        }
        #endregion

        private void UpdateAvatars() {
            this.UpdateTextViewsVisibility ();
            // The bar is cleared on every update, even when the new list is null.
            this._avatarBar?.RemoveAllViews ();
			// Fewer than two members leave the bar empty, and a single member is shown through the
			// text instead.
			if (this._staffMemberEntities == null || !this._staffMemberEntities.Any() || this.StaffMemberEntities.Count() <= 1)
            {
				return;
			}
            var displayedStaffEntities = this._staffMemberEntities;
			
			if(_staffMemberEntities.Count > CountOfAvatarToDisplay)
			{
				// GetRange copies the first CountOfAvatarToDisplay members. For example, 5 members
				// with a limit of 3 add avatars for indexes 0 to 2.
				displayedStaffEntities = displayedStaffEntities.GetRange(0, CountOfAvatarToDisplay);
			}
			foreach (StaffMemberEntity staffMemberEntity in displayedStaffEntities)
			{
				_avatarBar.AddAvatarImage(staffMemberEntity);
			}
		}
    }
}
