/*
 * Staff row that shows a generated avatar, the member's name and, for connections, their company
 * name. The layout's avatar and text views are looked up in Initialize, which every constructor
 * calls before any property is used. The StaffMember setter binds the name, sets the detail text
 * and renders the avatar. OnUnbind clears the member through the same setter.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class StaffMemberNotifiedListItemView : ListItemView
	{
		TextView _textViewText;
		TextView _textViewDetail;
		ImageView _avatarView;
		StaffMemberEntity _staffMember;

        /// <summary>
        /// Set by the FullName binding; an unchanged value raises no change notification.
        /// </summary>
        public string Text
        {
            get
            {
                return _textViewText.Text;
            }
            set
            {
                if (value == _textViewText.Text)
                {
                    return;
                }

                _textViewText.Visibility = ViewStates.Gone;
                _textViewText.Visibility = ViewStates.Visible;
                _textViewText.Text = value;

                RaisePropertyChanged("Text");
            }
        }

        /// <summary>
        /// The detail line takes no space when its text is null or empty.
        /// </summary>
        public string DetailText
        {
            get
            {
                return _textViewDetail.Text;
            }
            set
            {
                if (value == _textViewDetail.Text)
                {
                    return;
                }

                _textViewDetail.Text = value;
                _textViewDetail.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
                
                RaisePropertyChanged("DetailText");;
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
				if (_staffMember == value)
				{
					return;
				}

				_staffMember = value;

				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("Text", value, "FullName");
                    // Only connections show a company line. A connection without a company gets
                    // null, and other staff get an empty string; both hide the line.
                    DetailText = value.Type == StaffMemberType.Connection ? value.Company?.CompanyName : string.Empty;

                    var avatarText = AvatarHelper.GetAvatarText(value);

                    // Renders a 250×250 avatar from the member's avatar text, highlight colour and
                    // type, and returns it as encoded image bytes.
                    var avatarBytes = AvatarHelper.CreateAvatarForConnection(
                                                       avatarText,
                                                       250,
                                                       250,
                                                       ColorHelper.FromColorAsIntToSKColor(value.HighlightColourAsInt),
                                                       value.Type);
                
                    // Decodes the whole byte array into a bitmap for the avatar view.
                    _avatarView.Image = new BitmapDrawable(Resources, BitmapFactory.DecodeByteArray(avatarBytes,
                                                                                                    0,
                                                                                                    avatarBytes.Length));
				}

				RaisePropertyChanged("StaffMember");
			}
		}

        public StaffMemberNotifiedListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        public StaffMemberNotifiedListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected StaffMemberNotifiedListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public StaffMemberNotifiedListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            // The layout must be set before the FindViewById calls below, since they look up its
            // child views.
            SetContentView(Resource.Layout.view_staff_member_img);
			
			_avatarView = FindViewById<ImageView>(Resource.Id.staff_avatar);
            _textViewText = FindViewById<TextView>(Resource.Id.text);
            _textViewDetail = FindViewById<TextView>(Resource.Id.detail);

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
