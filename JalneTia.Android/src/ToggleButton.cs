/*
 * A square toolbar button that shows its state as a background layer: a flat color, Paper when off
 * and Concrete when on, with the icon centered on top. Changing IsToggled or Icon rebuilds that
 * layered background. ButtonSize resizes the button only when the value changes, and SetMargins
 * adds margins while keeping the current size.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace JalneTia
{
	public class ToggleButton : ToolBarButton
	{
		private bool _isToggled;
		private BitmapDrawable _icon;
		private int _buttonSize = GraphicsHelper.ConvertDipsToPixel(34);

		public bool IsToggled
		{
			get { return _isToggled; }
			set
			{
				// An unchanged value skips the rebuild of the background.
				if (_isToggled == value)
				{
					return;
				}

				_isToggled = value;
				SetDrawables(new ColorDrawable(_isToggled ? SelectedBackgroundColor : UnselectedBackgroundColor), _icon);
			}
		}

		public Color UnselectedBackgroundColor { get; set; } = ColorHelper.Paper;

		public Color SelectedBackgroundColor { get; set; } = ColorHelper.Concrete;

		public BitmapDrawable Icon
		{
			get => _icon;
			set
			{
				_icon = value;
				SetDrawables(new ColorDrawable(_isToggled ? SelectedBackgroundColor : UnselectedBackgroundColor), _icon);
			}
		}

		/// <summary>
		/// Builds a LayerDrawable with the color first and the icon above it; a null layer is left
		/// out.
		/// </summary>
		private void SetDrawables(Drawable background, BitmapDrawable image)
		{
			var drawables = new List<Drawable>();

			if(background != null)
			{
				drawables.Add(background);
			}

			if(image != null)
			{
				image.Gravity = GravityFlags.Center;
				drawables.Add(image);
			}

			var drawableLayer = new LayerDrawable(drawables.ToArray());
			Background = drawableLayer;
		}

		public int ButtonSize
		{
			get => _buttonSize;
			set
			{
				if (_buttonSize == value)
				{
					return;
				}

				_buttonSize = value;
				SetWidth(_buttonSize);
				SetHeight(_buttonSize);
			}
		}

		public ToggleButton(Context context) : base(context)
		{
			Init();
		}

		public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init();
		}

		public ToggleButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Init();
		}

		/// <summary>
		/// Gives each instance a generated id and sizes it to 34 dips square.
		/// </summary>
		private void Init()
		{
			Id = GenerateViewId();
			SetBackgroundColor(UnselectedBackgroundColor);
			LayoutParameters = new ViewGroup.LayoutParams(_buttonSize, _buttonSize);
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			// Copying the existing layout params keeps the width and height set in Init.
			var margins = new ViewGroup.MarginLayoutParams(LayoutParameters);
			margins.SetMargins(left, top, right, bottom);
			LayoutParameters = margins;
		}
	}
}
