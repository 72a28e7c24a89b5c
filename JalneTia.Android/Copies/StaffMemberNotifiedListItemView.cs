/*
 * Displays a notified staff member: a name row, a company detail row for hybrid staff, and a
 * generated avatar. The row is disabled when it is initialized. Binding a staff member links Text
 * to FullName, sets the detail text, and renders the avatar. Unbinding sets the member to null.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace JalneTia
{
	public class StaffMemberNotifiedListItemView : ListItemView
	{
		private TextView _textViewText;
		private TextView _textViewDetail;
		private ImageView _avatarView;
		private StaffMemberEntity _staffMember;

		public string Text
		{
			get
			{
				return _textViewText.Text;
			}
			set
			{
				// Setting the same text returns early and raises no notification.
				if (value == _textViewText.Text)
					return;

				_textViewText.Visibility = ViewStates.Gone;
				_textViewText.Visibility = ViewStates.Visible;

				_textViewText.Text = value;
				RaisePropertyChanged(nameof(Text));
			}
		}

		public string DetailText
		{
			get
			{
				return _textViewDetail.Text;
			}
			set
			{
				if (value == _textViewDetail.Text)
					return;

				_textViewDetail.Text = value;
				// Null or empty detail text hides the detail line so it takes up no space.
				_textViewDetail.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
				RaisePropertyChanged(nameof(DetailText));
			}
		}

		public StaffMemberEntity StaffMember
		{
			get
			{
				return _staffMember;
			}
			set
			{
				// Reassigning the same member skips the avatar rendering and the rebinding.
				if (_staffMember == value)
					return;

				_staffMember = value;

				Bindings.Clear();
				// With null, only the bindings are cleared; the detail text and the avatar keep
				// their last values until a non-null member is assigned.
				if (value != null)
				{
					Bindings.Add(nameof(Text), value, nameof(StaffMemberEntity.FullName), BindingMode.OneWay);
					// Only hybrid staff show a company name, and a missing company gives null,
					// which hides the detail line.
					DetailText = value.Type == StaffMemberType.Hybrid ? value.Company?.CompanyName : string.Empty;

					// The avatar is rendered as 250 × 250 encoded bytes from the member's avatar
					// text, highlight colour and type, then decoded into a bitmap.
					var avatarBytes = AvatarHelper.CreateAvatarForConnection(AvatarHelper.GetAvatarText(value), 250, 250, ColorHelper.FromColorAsIntToSKColor(value.HighlightColourAsInt), value.Type);
					_avatarView.Image = new BitmapDrawable(Resources, BitmapFactory.DecodeByteArray(avatarBytes, 0, avatarBytes.Length));
				}

				RaisePropertyChanged(nameof(StaffMember));
			}
		}


		public StaffMemberNotifiedListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public StaffMemberNotifiedListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected StaffMemberNotifiedListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public StaffMemberNotifiedListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			// The layout must be inflated before the three child views can be looked up.
			SetContentView(Resource.Layout.StaffMemberNotifiedListItemView);
			_avatarView = FindViewById<ImageView>(Resource.Id.StaffMemberNotifiedListItemView_ImageViewAvatar);
			_textViewText = FindViewById<TextView>(Resource.Id.StaffMemberNotifiedListItemView_TextViewText);
			_textViewDetail = FindViewById<TextView>(Resource.Id.StaffMemberNotifiedListItemView_TextViewDetail);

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
