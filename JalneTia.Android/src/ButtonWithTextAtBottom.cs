/*
 * Shows an image with an upper-case title below it and reports completed taps through the Tap
 * event while enabled. The layout is inflated once and added as the only child, and callers then
 * supply the normal image, disabled image and title. Disabled starts true, and its setter only
 * acts on a change. It swaps both the image and the title colour: Zinc when disabled, Blueprint
 * when enabled.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace JalneTia
{
	public class ButtonWithTextAtBottom : FrameLayout, IUserActionView
	{
		private ImageView _buttonImageView;
		private global::Android.Graphics.Drawables.Drawable _buttonImageNormal;
		private global::Android.Graphics.Drawables.Drawable _buttonImageDisabled;
		private TextView _titleLabel;
		private string _title;

		public event EventHandler Tap;

		public bool Disabled
		{
			get
			{
				return _disabled;
			}

			set
			{
				// Because the field starts true, setting true first does nothing, and the view
				// keeps whichever image was set last.
				if (_disabled == value)
				{
					return;
				}

				_disabled = value;
				_buttonImageView.SetImageDrawable(_disabled ? _buttonImageDisabled : _buttonImageNormal);
				_titleLabel.SetTextColor(_disabled ? ColorHelper.Zinc : ColorHelper.Blueprint); 
			}
		}

		bool _disabled = true;

		#region Constructors
		/// <summary>
		/// This constructor builds no view, so the Set methods return early because their views are
		/// null.
		/// </summary>
		protected ButtonWithTextAtBottom(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public ButtonWithTextAtBottom(Context context) : base(context)
		{
			InitializeView();
		}

		public ButtonWithTextAtBottom(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			InitializeView();
		}

		public ButtonWithTextAtBottom(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{
			InitializeView();
		}

		public ButtonWithTextAtBottom(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes)
		{
			InitializeView();
		}
		#endregion

		private void InitializeView()
		{
			// Inflating with no root drops the root layout parameters from the XML, and AddView
			// then gives the view default frame parameters.
			var view = LoadLayout(Resource.Layout.ButtonWithTextAtBottom);
			AddView(view);

			_buttonImageView = view.FindViewById<ImageView>(Resource.Id.button_image);

			_titleLabel = view.FindViewById<TextView>(Resource.Id.button_title);
			_titleLabel.SetTextColor(ColorHelper.Zinc);
		}

		private View LoadLayout(int resource)
		{
			return ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(resource, null);
		}

		/// <summary>
		/// Shows the image at once, whatever Disabled is. Whichever Set method runs last decides
		/// what is shown until Disabled changes.
		/// </summary>
		public void SetNormalImage(Android.Graphics.Drawables.Drawable normalImage)
		{
			if (_buttonImageView == null)
			{
				return;
			}

			_buttonImageNormal = normalImage;
			_buttonImageView.SetImageDrawable(_buttonImageNormal);
		}

		/// <summary>
		/// Also shows the image at once, even while enabled, until Disabled next changes.
		/// </summary>
		public void SetDisabledImage(Android.Graphics.Drawables.Drawable disabledImage)
		{
			if (_buttonImageView == null)
			{
				return;
			}
			
			_buttonImageDisabled = disabledImage;
			_buttonImageView.SetImageDrawable(_buttonImageDisabled);
		}

		public void SetTitle(string title)
		{
			if (_titleLabel == null)
			{
				return;
			}

			// The title must not be null. Upper-casing uses the current culture, and the stored
			// value also feeds ViewName.
			_title = title.ToUpper();
			_titleLabel.Text = _title;
		}

		/// <summary>
		/// Tap fires and is logged once per completed tap, when the finger is lifted. Returning
		/// false when disabled lets touches pass to views behind.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (_disabled)
			{
				return false;
			}

			if (e.ActionMasked == MotionEventActions.Up)
			{
				// Tap passes this as sender and null as the event args.
				Tap?.Invoke(this, null);
				LogAction();
			}
			
			// The base still handles every event, and returning true keeps this view receiving the
			// rest of the gesture.
			base.OnTouchEvent(e);
			return true;
		}

        public string ViewName
        {
            get
            {
                // For example, title Save gives SAVE_ButtonWithTextAtBottom, and before SetTitle
                // the name is _ButtonWithTextAtBottom.
                return _title + "_" + GetType().Name;
            }
        }

        public void LogAction()
        {
            UserActionLog.Instance.LogAction(UserAction.Create(AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName, ViewName));
        }
    }
}
