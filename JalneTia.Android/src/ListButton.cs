/*
 * Hosts one button from the listButtonView layout inside a list row. A click on the button raises
 * ButtonClick, with LogAction called before any handler. Text and SystemButtonType pass through to
 * the button and raise PropertyChanged only on change. Enabled and IsVisible are mirrored onto the
 * button, and MaxLines and Ellipsize forward to it without notification. One constructor turns a
 * plain Action into a ButtonClick handler.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Util.Logging;
using JalneTia;

namespace JalneTia
{
	public class ListButton : ListItemView
	{
		public event EventHandler ButtonClick;

        #region Properties
		
		protected Button Button { get; set; }

		public string Text
		{
			get => Button.Text;
            set
			{
				if (value == Button.Text)
					return;
				
				Button.Text = value;
				RaisePropertyChanged(nameof(Text));
			}
		}

		public SystemButtonType SystemButtonType
		{
			get => Button.SystemButtonType;
		    set
			{
				if (value == Button.SystemButtonType)
					return;

				Button.SystemButtonType = value;
				RaisePropertyChanged(nameof(SystemButtonType));
			}
		}

		public int MaxLines
		{
			get => Button.MaxLines;
			// MaxLines and Ellipsize forward straight to the button and raise no PropertyChanged.
			set => Button.SetMaxLines(value);
		}

		public Android.Text.TextUtils.TruncateAt Ellipsize
		{
			get => Button.Ellipsize;
			set => Button.Ellipsize = value;
		}

        #endregion

        #region Constructors
		
		/// <summary>
		/// Passes null text, so the button keeps the text from its layout.
		/// </summary>
		public ListButton(Context context, SystemButtonType systemButtonType, Action click) : this(context, systemButtonType, null, click)
		{

		}

		public ListButton(Context context, SystemButtonType systemButtonType, string text, Action click) : base(context)
		{
            // Must run first, because the SystemButtonType and Text setters read Button, which
            // Initialize assigns.
            Initialize();
			
			SystemButtonType = systemButtonType;

			if (text != null)
				Text = text;
			
			if(click != null)
				ButtonClick += (s, e) => click();
		}

		public ListButton(Context context) : base(context)
		{
			Initialize();
		}

		public ListButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

        #endregion

        /// <summary>
        /// Do additional initialization for this view.
        /// </summary>
        void Initialize()
		{
			SetContentView(Resource.Layout.listButtonView);

			Button = FindViewById<Button>(Resource.Id.button);
			
			// The click handler is attached whatever the row's state; the button's own enabled
			// state, kept with the row's, holds clicks back while the row is disabled.
			Button.Click += (s, e) =>
			{
				RaiseButtonClick();
			};

			// The button takes the row's enabled state at creation; later changes go through the
			// Enabled override.
			Button.Enabled = Enabled;
		}

		void RaiseButtonClick()
		{
		    LogAction();

        	ButtonClick?.Invoke(this, EventArgs.Empty);
		}

	    public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set 
			{
				// Button is null until Initialize has run, so the setter works at any time, and
				// Initialize copies the state over once the button exists.
				if (Button != null)
					Button.Enabled = value;

				// Unlike Text, this raises PropertyChanged on every set, even when the value does
				// not change.
				base.Enabled = value;
                RaisePropertyChanged(nameof(Enabled));
			}
		}

		public override bool IsVisible
		{
			get
			{
				return base.IsVisible;
			}
			set 
			{
				if (Button != null)
					Button.Visibility = value ? ViewStates.Visible : ViewStates.Gone;

				base.IsVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
			}
		}

		public void LogAction()
		{	
		}
	}
}
