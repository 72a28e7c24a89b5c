/*
 * Lays out a list row with a title, subtitle, detail, extra detail and status badge, plus left and
 * right accessory holders, all found in one layout by Initialize, which every constructor calls.
 * Each text property updates its TextView, collapses it to Gone when empty and raises a property
 * change for bindings. All of that is skipped when the value is unchanged. Enabled state drives
 * the colors: IsEnabledChanged switches between each field's normal color and one shared disabled
 * color. It reuses a title color given through SetTitleTextColor.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using AndroidX.Core.Content;
using Binding = JalneTia.Binding;
using View = Android.Views.View;

namespace JalneTia
{
    [Obsolete( "use ListStatusView as a base class instead" )]
	public class ListItemMessageView : ListAccessoryView
	{
		/// <summary>
		/// Backing value for BorderedLayout.
		/// </summary>
		public bool _borderedLayout;
        private ColorStateList _titleColorStateList;

		protected TextView TitleTextView { get; set; }
        protected TextView SubTitleTextView { get; set; }
		protected TextView DetailTextView { get; set; }
		protected TextView ExtraDetailTextView { get; set; }
		protected TextView StatusBadgeView { get; set; }
		protected LinearLayout MessageElementRootView { get; set; }

		public string TitleText
		{
			get
			{
				return TitleTextView.Text;
			}
			set
			{
				if ( TitleTextView.Text == value )
				{
					return;
				}
				TitleTextView.Text = value;
				// Gone rather than Invisible, so an empty title takes up no space in the row.
				TitleTextView.Visibility = !string.IsNullOrEmpty( value ) ? ViewStates.Visible : ViewStates.Gone;
				RaisePropertyChanged( nameof( TitleText ) );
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
                if ( SubTitleTextView.Text == value )
                {
                    return;
                }
                SubTitleTextView.Text = value;
                SubTitleTextView.Visibility = !string.IsNullOrEmpty( value ) ? ViewStates.Visible : ViewStates.Gone;
                RaisePropertyChanged( nameof( SubTitleText ) );
            }
        }

		public string DetailText
		{
			get
			{
				return DetailTextView.Text;
            }
			set
			{
				if ( DetailTextView.Text == value )
				{
					return;
				}
				DetailTextView.Text = value;
				// Unlike title and subtitle, detail text is trimmed for the visibility test only:
				// whitespace such as "  " is stored, but the view is hidden.
				DetailTextView.Visibility = !string.IsNullOrEmpty( value?.Trim() ) ? ViewStates.Visible : ViewStates.Gone;
				RaisePropertyChanged( nameof( DetailText ) );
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
				if ( ExtraDetailTextView.Text == value )
				{
					return;
				}
				ExtraDetailTextView.Text = value;
				ExtraDetailTextView.Visibility = !string.IsNullOrEmpty( value?.Trim() ) ? ViewStates.Visible : ViewStates.Gone;
				RaisePropertyChanged( nameof( ExtraDetailText ) );
			}
		}

		private StatusBadgeProperties _statusBadge = new StatusBadgeProperties();
		public StatusBadgeProperties StatusBadge
		{
			get
			{
				return _statusBadge;
			}
			set
			{
				// Compared with ==, so assigning the same badge does nothing. The value must not
				// be null, because its Text and Color are read.
				if ( _statusBadge == value )
				{
					return;
				}

				_statusBadge = value;
				// A badge with empty text is hidden but is still given its color.
				StatusBadgeView.Visibility = !string.IsNullOrEmpty( value.Text ) ? ViewStates.Visible : ViewStates.Gone;
				StatusBadgeView.Text = value.Text;
				// The color is applied only when the badge background is a GradientDrawable; it is
				// converted through an ARGB hex string by ColorHelper.
				var drawable = StatusBadgeView.Background as GradientDrawable;
				if ( drawable != null )
				{
					drawable.SetColor( ColorHelper.FromHexString( value.Color.ToArgbHex() ).ToArgb() );
				}
				RaisePropertyChanged( nameof( StatusBadge ) );
			}
		}

		public int DetailTextMaxLines
		{
			get
			{
				return DetailTextView.MaxLines;
            }
			set
			{
                if ( DetailTextView.MaxLines == value )
				{
					return;
				}
				DetailTextView.MaxLines = value;
				RaisePropertyChanged( nameof( DetailTextMaxLines ) );
			}
		}

		public bool BorderedLayout
		{
			get
			{
				return _borderedLayout;
			}
			set
			{
				// There is no equality check and no property-changed event, so every assignment
				// resets the background.
				_borderedLayout = value;
				if ( value )
				{
					SetBackgroundResource( Resource.Drawable.bordered_list_view_item_selectable_blue );
				}
				else
				{
					// For false, the platform's transparent color resource is used as the
					// background.
					SetBackgroundResource( Android.Resource.Color.Transparent );
				}
			}
        }

        private ColorStateList TitleColorStateList
        {
            get
            {
                return _titleColorStateList;
            }
            set
            {
                if ( _titleColorStateList == value )
                {
                    return;
                }
                _titleColorStateList = value;
            }
        }

		public ListItemMessageView( Context context ) : base( context )
		{
			Initialize();
		}

		public ListItemMessageView( Context context, IAttributeSet attrs ) : base( context, attrs )
		{
			Initialize();
		}

		/// <summary>
		/// Every constructor, including the one taking a Java handle, runs Initialize.
		/// </summary>
		protected ListItemMessageView( IntPtr javaReference, JniHandleOwnership transfer ) : base( javaReference, transfer )
		{
			Initialize();
		}

		public ListItemMessageView( Context context, IAttributeSet attrs, int defStyle ) : base( context, attrs, defStyle )
		{
			Initialize();
		}

		private void Initialize()
		{
			SetContentView( Resource.Layout.list_item_message_view );
			
			MessageElementRootView = FindViewById<LinearLayout>(Resource.Id.message_element_root_view);
			TitleTextView = FindViewById<TextView>( Resource.Id.ListItemMessageView_TitleTextView );
            SubTitleTextView = FindViewById<TextView>( Resource.Id.ListItemMessageView_SubTitleTextView );
			DetailTextView = FindViewById<TextView>( Resource.Id.ListItemMessageView_DetailTextView );
			ExtraDetailTextView = FindViewById<TextView>( Resource.Id.ListItemMessageView_ExtraDetailTextView );
			// Two lines is the default until DetailTextMaxLines changes it.
			DetailTextView.MaxLines = 2;
			StatusBadgeView = FindViewById<TextView>( Resource.Id.ListItemMessageView_StatusBadgeTextView );

			LeftAccessoryViewHolder = FindViewById<ContentHolder>( Resource.Id.ListItemMessageView_LeftAccessoryView );
			RightAccessoryViewHolder = FindViewById<ContentHolder>( Resource.Id.ListItemMessageView_RightAccessoryView );

			// Unsubscribed in Dispose.
			IsEnabledChanged += ListItemMessageView_IsEnabledChanged;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );            
			IsEnabledChanged -= ListItemMessageView_IsEnabledChanged;
		}

        public void SetTitleTextColor( ColorStateList colorStateList )
        {
            // Stored so that the enabled-state handler restores this color instead of the charcoal
            // default; it is also applied at once, even while the row is disabled.
            _titleColorStateList = colorStateList;
            TitleTextView.SetTextColor( colorStateList );
        }

		protected void ListItemMessageView_IsEnabledChanged( object sender, EventArgs e )
		{
			// Focusability follows the enabled state, so a disabled row cannot take focus.
			Focusable = IsEnabled;
			if ( IsEnabled )
			{
				MessageElementRootView.SetBackgroundColor( Color.Transparent );
                if ( _titleColorStateList != null )
                {
                    TitleTextView.SetTextColor( _titleColorStateList );
                }
                else
                {
                    TitleTextView.SetTextColor( ContextCompat.GetColorStateList( Context, Resource.Color.text_color_charcoal ) );
                }                
				SubTitleTextView.SetTextColor( ContextCompat.GetColorStateList( Context, Resource.Color.mellatra_grey_72 ) );
				DetailTextView.SetTextColor( ContextCompat.GetColorStateList( Context, Resource.Color.grey_line_background ) );
				StatusBadgeView.SetTextColor( ContextCompat.GetColorStateList( Context, Resource.Color.activity_indicator_text ) );;
			}
			else
			{
				// A disabled row gets one background and one text color for every field; enabling
				// it restores the transparent background and each field's own color.
				MessageElementRootView.SetBackgroundColor( DisabledBackgroundColor );
				TitleTextView.SetTextColor( ColorHelper.DisabledTextColor );
                SubTitleTextView.SetTextColor( ColorHelper.DisabledTextColor );
				DetailTextView.SetTextColor( ColorHelper.DisabledTextColor );
				StatusBadgeView.SetTextColor( ColorHelper.DisabledTextColor );
			}
		}
	}
}
