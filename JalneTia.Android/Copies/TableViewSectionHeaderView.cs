/*
 * Shows a section header as a text row with its own layout, a fixed aluminium background and
 * left-aligned text. The header starts disabled. Title reads and writes the inner text view, and
 * raises PropertyChanged only when the text changes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using JalneTia;

namespace JalneTia
{
	public class TableViewSectionHeaderView : ListTextView
	{
		#region Properties
		
		/// <summary>
		/// Gets / sets the title.
		/// </summary>
		public string Title
		{
			get
			{
				return TextView.Text;
			}
			set
			{
				if (value == TextView.Text)
					return;

				TextView.Text = value;
				RaisePropertyChanged(nameof(Title));
			}
		}

		#endregion
		
		#region Constructors

		public TableViewSectionHeaderView(Context context, string text) : base(context, text)
		{
			// The base constructor has already set the text on its own layout; Initialize loads
			// this header's layout and sets the text again on the new text view.
			Initialize(text);
		}

		public TableViewSectionHeaderView(Context context) : base(context)
		{
			// Constructors without text pass null, so the header starts empty.
			Initialize(null);
		}

		public TableViewSectionHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(null);
		}

		protected TableViewSectionHeaderView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize(null);
		}

		public TableViewSectionHeaderView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize(null);
		}

        #endregion

		
		void Initialize(string text = null)
		{
			SetContentView(Resource.Layout.tableViewSectionHeaderView);

			TextView = FindViewById<TextView>(Resource.Id.textView);
			Text = text;
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.leftAccessoryViewHolder);
			RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.rightAccessoryViewHolder);

			Color color = ColorHelper.Aluminium;

			// Both colours are the same, so disabling the header below leaves its background
			// unchanged.
			DisabledBackgroundColor = color;
			BackgroundColor = color;
			TextColor = ColorHelper.DuctTape;
			Gravity = GravityFlags.Left;

			// The header starts disabled; its matching disabled background keeps it looking the
			// same as an enabled one.
			IsEnabled = false;
		}
	}
}
