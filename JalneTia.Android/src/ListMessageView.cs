/*
 * A list row that inflates its own layout and shows a title, subtitle, detail, extra detail and
 * count in separate text views. Left and right accessory holders are handed to the base class.
 * Each text property writes straight through to its text view and hides that view when there is
 * nothing to show, so empty rows collapse. The enabled state is watched so that focusability,
 * background and text colours change together.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Color = Android.Graphics.Color;

namespace JalneTia
{
	public class ListMessageView : ListAccessoryView
	{
		public bool _borderedLayout;
		/// <summary>
		/// This holds the colour list from SetTitleTextColor. Re-enabling the view restores it in
		/// place of the default title colours.
		/// </summary>
		ColorStateList _titleColorStateList;
	
		protected TextView TitleTextView { get; set; }

		protected TextView SubTitleTextView { get; set; }

		protected TextView DetailTextView { get; set; }

		protected TextView ExtraDetailTextView { get; set; }

		protected TextView CountTextView { get; set; }

		protected LinearLayout MessageElementRootView { get; set; }

		/// <summary>
		/// The getter reads from the text view, so these properties need Initialize to have run.
		/// Null or empty text sets the view to Gone, which removes it from the layout rather than
		/// leaving a blank gap.
		/// </summary>
		public string TitleText
		{
			get
			{
				return TitleTextView.Text;
			}
			set
			{
				if (TitleTextView.Text == value)
					return;

				TitleTextView.Text = value;

                TitleTextView.Visibility = !string.IsNullOrEmpty(value) 
                    ? ViewStates.Visible : ViewStates.Gone;

                RaisePropertyChanged("TitleText");
			}
		}

		public string SubTitleText
		{
			get
			{
				return SubTitleTextView.Text;
			}
			set
			{
				if (SubTitleTextView.Text == value)
					return;

				SubTitleTextView.Text = value;
                SubTitleTextView.Visibility = !string.IsNullOrEmpty(value) 
                    ? ViewStates.Visible : ViewStates.Gone;

                RaisePropertyChanged("SubTitleText");
			}
		}

		/// <summary>
		/// Unlike the title, detail text is trimmed before the visibility check, so a value such as
		/// "   " hides the view while the untrimmed text is still stored.
		/// </summary>
		public string DetailText
		{
			get
			{
				return DetailTextView.Text;
			}
			set
			{
				if (DetailTextView.Text == value)
					return;

				DetailTextView.Text = value;

                var valueTrimmed = value?.Trim();
                DetailTextView.Visibility = !string.IsNullOrEmpty(valueTrimmed) 
                    ? ViewStates.Visible : ViewStates.Gone;

                RaisePropertyChanged("DetailText");
			}
		}

		public string ExtraDetailText
		{
			get
			{
				return ExtraDetailTextView.Text;
			}
			set
			{
				if (ExtraDetailTextView.Text == value)
					return;

				ExtraDetailTextView.Text = value;

                var valueTrimmed = value?.Trim();
                ExtraDetailTextView.Visibility = !string.IsNullOrEmpty(valueTrimmed)
                    ? ViewStates.Visible : ViewStates.Gone;

                RaisePropertyChanged("ExtraDetailText");
			}
		}

		public string CountText
		{
			get
			{
				return CountTextView.Text;
			}
			set
			{
				if (CountTextView.Text == value)
					return;

				CountTextView.Text = value;

                CountTextView.Visibility = !string.IsNullOrEmpty(value)
                    ? ViewStates.Visible : ViewStates.Gone;

                RaisePropertyChanged("CountText");
			}
		}

		/// <summary>
		/// Initialize sets this to 2. Setting it only notifies listeners when the line limit
		/// differs from the current one.
		/// </summary>
		public int DetailTextMaxLines
		{
			get
			{
				return DetailTextView.MaxLines;
			}
			set
			{
				if (DetailTextView.MaxLines == value)
					return;

				DetailTextView.MaxLines = value;
				RaisePropertyChanged("DetailTextMaxLines");
			}
		}

		/// <summary>
		/// Every assignment reapplies the background, even when the value is unchanged. No change
		/// notification is raised.
		/// </summary>
		public bool BorderedLayout
		{
			get
			{
				return _borderedLayout;
			}
			set
			{
				_borderedLayout = value;
				if (value)
					SetBackgroundResource(Resource.Drawable.ListMessageBorder);
				else
					SetBackgroundResource(Android.Resource.Color.Transparent);
			}
		}

		ColorStateList TitleColorStateList
		{
			get
			{
				return _titleColorStateList;
			}
			set
			{
				if (_titleColorStateList == value)
					return;

				_titleColorStateList = value;
			}
		}

		public ListMessageView(Context context) : base(context)
		{
			Initialize();
		}

		public ListMessageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListMessageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListMessageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// SetContentView must come before the FindViewById calls, because the child views only
		/// exist once the layout has been inflated.
		/// </summary>
		void Initialize()
		{
			SetContentView(Resource.Layout.ListMessageView);

			MessageElementRootView = FindViewById<LinearLayout>(Resource.Id.messageElementRootView);
			TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
			SubTitleTextView = FindViewById<TextView>(Resource.Id.subTitleTextView);
			DetailTextView = FindViewById<TextView>(Resource.Id.detailTextView);
			ExtraDetailTextView = FindViewById<TextView>(Resource.Id.extraDetailTextView);
			// The default two-line limit is applied as soon as the detail view is found, before
			// any text is bound.
			DetailTextView.MaxLines = 2;
			CountTextView = FindViewById<TextView>(Resource.Id.countTextView);
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.leftAccessoryViewHolder);
			RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.rightAccessoryViewHolder);

			// This subscription is removed in Dispose. Without that, the handler would keep a
			// reference to this view alive.
			IsEnabledChanged += ListMessageView_IsEnabledChanged;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				IsEnabledChanged -= ListMessageView_IsEnabledChanged;

			base.Dispose(disposing);
		}

		/// <summary>
		/// The list is stored as well as applied, so ListMessageView_IsEnabledChanged can restore
		/// it after the view has been disabled and re-enabled.
		/// </summary>
		public void SetTitleTextColor(ColorStateList colorStateList)
		{
			_titleColorStateList = colorStateList;
			TitleTextView.SetTextColor(colorStateList);
		}

		/// <summary>
		/// Focusable follows IsEnabled, so disabled rows cannot take focus. When enabled, the
		/// colour state lists come from drawable resources. When disabled, one disabled colour is
		/// used for the title, subtitle, detail and count.
		/// </summary>
		protected void ListMessageView_IsEnabledChanged(object sender, EventArgs e)
		{
			Focusable = IsEnabled;
			if (IsEnabled)
			{
                MessageElementRootView.SetBackgroundColor(Color.Transparent);


                if (_titleColorStateList != null)
                    TitleTextView.SetTextColor(_titleColorStateList);
                else
                    TitleTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.list_message_title_text));
                
                SubTitleTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.list_message_subtitle_text));
                DetailTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.list_message_detail_text));
                CountTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.list_message_count_text));
			}
			else
			{
                MessageElementRootView.SetBackgroundColor(DisabledBackgroundColor);
                TitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                SubTitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                DetailTextView.SetTextColor(ColorHelper.DisabledTextColor);
                CountTextView.SetTextColor(ColorHelper.DisabledTextColor);
			}
		}

		/// <summary>
		/// The action is logged before the base click handling runs.
		/// </summary>
		protected override void OnItemClick()
		{
			LogAction();
			base.OnItemClick();
		}

		/// <summary>
		/// This joins the title and the runtime type name. For example, the title "Inbox" gives
		/// "Inbox_ListMessageView", and a null title gives "_ListMessageView".
		/// </summary>
		public override string ViewName
		{
			get
			{
				return TitleText + "_" + GetType().Name;
			}
		}
	}
}
