/*
 * Shows a banner with a title, body text and icon, built from the BannerPopup layout; the banner
 * starts hidden. Setting Title or Text to null or empty hides that label, so a banner can show
 * either line alone. Type can only be set, and only Success changes the look: it tints the
 * background shape, lightens both labels and shows a tick icon, while other values leave the
 * current look. SetBackgroundColor is redirected to tint the inner layout's background instead of
 * recolouring this holder.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Graphics.Drawable;

namespace JalneTia
{
	public class BannerPopup : ContentHolder
	{
		private LinearLayout _bannerBackground;
		private AppCompatTextView _titleLabel;
		private AppCompatTextView _textLabel;
		private AppCompatImageView _icon;

		public string Title
		{
			get
			{
				return _titleLabel.Text;
			}
			set
			{
				_titleLabel.Text = value;
				_titleLabel.Visibility = (string.IsNullOrEmpty(_titleLabel.Text) ? ViewStates.Gone : ViewStates.Visible);
			}
		}

		public string Text
		{
			get
			{
				return _textLabel.Text;
			}
			set
			{
				_textLabel.Text = value;
				_textLabel.Visibility = (string.IsNullOrEmpty(_textLabel.Text) ? ViewStates.Gone : ViewStates.Visible);
			}
		}

		public BannerPopupType Type
		{
			set
			{
				if (value == BannerPopupType.Success)
				{
					SetBackgroundColor(ColorHelper.LunchBox);
					_titleLabel.SetTextColor(ColorHelper.LightTextColor);
					_textLabel.SetTextColor(ColorHelper.LightTextColor);
					_icon.SetImageDrawable(ImageSourceHelper.TickInCircleIcon.ToBitmapDrawable(Context));
				}
			}
		}

		#region Constructor
		public BannerPopup(Context context) : base(context)
		{
			Initialise();
		}

		public BannerPopup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialise();
		}

		public BannerPopup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialise();
		}
		#endregion

		private void Initialise()
		{
			// SetContentView has to run before the lookups below, because it inflates and attaches
			// the views they search for.
			SetContentView(Resource.Layout.BannerPopup);

			_bannerBackground = FindViewById<LinearLayout>(Resource.Id.banner_layout);
			// The background resource is assigned here so that SetBackgroundColor has a shape to
			// tint.
			_bannerBackground.SetBackgroundResource(Resource.Drawable.banner_background);
			_titleLabel = FindViewById<AppCompatTextView>(Resource.Id.banner_title);
			_textLabel = FindViewById<AppCompatTextView>(Resource.Id.banner_text);
			_icon = FindViewById<AppCompatImageView>(Resource.Id.banner_icon);
			// Callers must change Visibility themselves to show the banner.
			Visibility = ViewStates.Gone;
		}

		public override void SetBackgroundColor(Color color)
		{
			// Tinting changes the colour but keeps the drawable's shape. The Color is passed as
			// its packed ARGB int.
			DrawableCompat.SetTint(DrawableCompat.Wrap(_bannerBackground.Background), (int)color);
		}
	}
}
