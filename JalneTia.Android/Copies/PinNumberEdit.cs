/*
 * Draws a filled black circle, a quarter of the view's width across, centred in the view whenever
 * Number is non-null. Changing Number triggers a redraw and a change notification.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace JalneTia
{
	public class PinNumberEdit : ViewBase
	{
		string _number;

		/// <summary>
		/// Nothing changes when the same value is set again. Any non-null value, even an empty
		/// string, shows the dot, and null hides it.
		/// </summary>
		public string Number
		{
			get
			{
				return _number;
			}
			set
			{
				if (_number == value)
					return;

				_number = value;

				// Invalidate asks for a redraw, so OnDraw runs again and shows or hides the dot to
				// match the new value.
				Invalidate();
				RaisePropertyChanged("Number");
			}
		}

		public PinNumberEdit(Context context) : base(context)
		{
			Initialize();
		}

		public PinNumberEdit(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected PinNumberEdit(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public PinNumberEdit(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
			
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			var paint = new Paint();
			paint.AntiAlias = true;

			if (_number != null)
			{
				// The square is centred in the view. For example, Width 200 and Height 100 give
				// size 50, x 75 and y 25, so the circle fills the square from (75,25) to (125,75).
				var size = (float)Width / 4;
				var x = (float)Width / 2 - size / 2;
				var y = (float)Height / 2 - size / 2;
				RectF rect = new RectF(x, y, x + size, y + size);
				paint.SetStyle(Paint.Style.Fill);
				paint.Color = Color.Black;
				canvas.DrawOval(rect, paint);
			}
		}
	}
}
