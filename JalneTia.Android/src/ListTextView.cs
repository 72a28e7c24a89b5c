/*
 * Shows a list row made of one text view between left and right accessory holders, loaded from the
 * listTextView layout. Text, gravity, multiline, line count, colour and size are forwarded to the
 * text view, with PropertyChanged raised only when a value changes. OnBind shows an item's
 * ToString, and ViewName joins the text with the runtime type name.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Util.Logging;
using JalneTia;

namespace JalneTia
{
	public class ListTextView : ListAccessoryView
	{
		/// <summary>
		/// int.MaxValue means no line limit until MaxLines is set.
		/// </summary>
		private int _maxLines = int.MaxValue;
		private Color _textColor;
		private float _textSize;

        #region Properties
		
        protected TextView TextView { get; set; }

		/// <summary>
		/// The item the row stands for, read back by its click handler.
		/// </summary>
		public object Data { get; set; }

		public virtual string Text
		{
			get { return TextView.Text; }
			set
			{
				if (value == TextView.Text)
					return;

				TextView.Text = value;
				RaisePropertyChanged(nameof(Text));
			}
		}

		public virtual GravityFlags Gravity
		{
			get { return TextView.Gravity; }
			set
			{
				if (value == TextView.Gravity)
					return;

				TextView.Gravity = value;
				RaisePropertyChanged(nameof(Gravity));
			}
		}

		public virtual bool IsMultiline
		{
			get { return TextView.IsMultiline; }
			set
			{
				if (value == TextView.IsMultiline)
					return;

				TextView.IsMultiline = value;
				RaisePropertyChanged(nameof(IsMultiline));
			}
		}

		public virtual int MaxLines 
		{
			get
			{
				// The getter returns the cached value, not a value read back from the text view.
				return _maxLines;
			}
			set
			{
				if (value == _maxLines)
					return;

				_maxLines = value;
				TextView.SetMaxLines(value);
				RaisePropertyChanged(nameof(MaxLines));
			}
		}

		public virtual Color TextColor
		{
			get
			{
				return _textColor;
			}
			set
			{
				if (value == _textColor)
					return;

				_textColor = value;
				TextView.SetTextColor(value);
				RaisePropertyChanged(nameof(TextColor));
			}
		}
		
		public virtual float TextSize
		{
			get
			{
				return _textSize;
			}
			set
			{
				if (value == _textSize)
					return;

				_textSize = value;
				// The size is in raw pixels, matching the text_normal default read in Initialize.
				TextView.SetTextSize(ComplexUnitType.Px, value);
				RaisePropertyChanged(nameof(TextSize));
			}
		}

        #endregion
	
        #region Constructors

		public ListTextView(Context context, string text) : base(context)
		{
			Initialize();

			// Set after Initialize, because Initialize assigns TextView.
			Text = text;
		}

		public ListTextView(Context context) : base(context)
		{
			Initialize();
		}

		public ListTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListTextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

        #endregion


        /// <summary>
        /// Do additional initialization for this view.
        /// </summary>
        void Initialize()
		{
			SetContentView(Resource.Layout.listTextView);
			
			TextView = FindViewById<TextView>(Resource.Id.textView);
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.leftAccessoryViewHolder);
            RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.rightAccessoryViewHolder);

			// These are the defaults the TextColor and TextSize setters compare against, so
			// setting the default value again raises nothing.
			_textColor = ColorHelper.TextColor;
			_textSize = Resources.GetDimensionPixelSize(Resource.Dimension.text_normal);
		}

		protected override void OnBind(object item)
		{
			// Text becomes the item's ToString, raising PropertyChanged only if it differs from
			// the current text.
			Text = item.ToString();
		}

		protected override void OnItemClick()
		{
			// Base click handling runs first, then LogAction.
			base.OnItemClick();

			LogAction();
		}
				
		public override string ViewName
		{
			get
			{
				// For example, text "Save" gives "Save_ListTextView", and a subclass uses its own
				// type name in its place; null text gives "_ListTextView".
				return Text + "_" + GetType().Name;
			}
		}
	}
}
