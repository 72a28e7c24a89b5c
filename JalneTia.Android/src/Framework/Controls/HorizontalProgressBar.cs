/*
 * Draws a horizontal bar as two rectangles: the full area in BackgroundColor and, from its left
 * edge, a filled part in ProgressBarColor whose width is Progress times the full width, with Max
 * fixed at 1. Height and Width are given in dp and turned into pixels by the display density; when
 * they are not set, the view's own drawing rectangle is used. Each setter ignores an unchanged
 * value, requests a redraw where it affects drawing, and raises PropertyChanged with the
 * property's name.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using JalneTia.Framework.Extensions;

namespace JalneTia.Framework.Controls
{
	public class HorizontalProgressBar : View, INotifyPropertyChanged 
	{
		private readonly View _progressView;
		private Color _backgroundColor = Color.Transparent;
		private int _height;
		private int _width;
		private float _progress;
		private Color _progressBarColor;

		/// <summary>
		/// Passes no XML attributes, with the platform horizontal progress bar style attribute as
		/// the default style.
		/// </summary>
		public HorizontalProgressBar(Context context) : base(context,null, Android.Resource.Attribute.ProgressBarStyleHorizontal)
		{
			_progressView = new View(context);
		}

		public int Height
		{
			get { return _height; }
			set
			{
				if (value == _height)
					return;

				_height = value;
				// Minimum height is set in pixels: 10 dp at density 2 gives 20 px.
				SetMinimumHeight(GetHeightDensity());
				Invalidate();
				RaisePropertyChanged(nameof(Height));
			}
		}

		public int Width
		{
			get { return _width; }
			set
			{
				if (value == _width)
					return;

				_width = value;
				SetMinimumWidth(GetWidthDensity());
				Invalidate();
				RaisePropertyChanged(nameof(Width));
			}
		}

		public float Progress
		{
			get { return _progress; }
			set
			{
				if (_progress == value && value > Max && value < 0.0f)
					return;

				_progress = value;
				Invalidate();
				RaisePropertyChanged(nameof(Progress));
			}
		}

		public int Max
		{
			get { return 1; }
		}

		public Color ProgressBarColor
		{
			get { return _progressBarColor; }
			set
			{
				if (value == _progressBarColor)
					return;

				_progressBarColor = value;
				ChangeProgressColor();
				RaisePropertyChanged(nameof(ProgressBarColor));
			}
		}

		public Color BackgroundColor
		{
			get { return _backgroundColor; }
			set
			{
				if (value == _backgroundColor)
					return;
				_backgroundColor = value;
                SetBackgroundColor(_backgroundColor);
				RaisePropertyChanged(nameof(BackgroundColor));
			}
		}

		/// <summary>
		/// base.Draw is not called, so the rectangle painted here with BackgroundColor is what
		/// shows the background.
		/// </summary>
		public override void Draw(Canvas canvas)
		{
			//calculate
			var totalRect = new Rect(0, 0, 0, 0);
			GetDrawingRect(totalRect);
			totalRect = CalculateViewRect(totalRect);

			var totalPaint = new Paint {Color = BackgroundColor, AntiAlias = true};
			canvas.DrawRect(totalRect, totalPaint);

			Rect progressRect = CalculateProgressViewRect(totalRect);
			var progressPaint = new Paint {Color = _progressBarColor, AntiAlias = true};
			canvas.DrawRect(progressRect, progressPaint);
		}

		private Rect CalculateViewRect(Rect viewRect)
		{
			var rectRight = GetViewRightCoordinate(viewRect);
			var rectBottom = GetViewBottomCoordinate(viewRect);

			// Width alone has no effect: when Height is not positive the drawing rectangle is kept
			// whole, even if Width is set.
			if (_height <= 0)
				return viewRect;

			return new Rect(viewRect.Left, viewRect.Top, rectRight, rectBottom);
		}

		private int GetViewBottomCoordinate(Rect viewRect)
		{
			if (_height <= 0)
				return viewRect.Bottom;

			return viewRect.Top + GetHeightDensity();
		}

		private int GetViewRightCoordinate(Rect viewRect)
		{
			if (_width <= 0)
				return viewRect.Right;

			return viewRect.Left + GetWidthDensity();
		}

		private int GetHeightDensity()
		{
			return (int)Resources.DisplayMetrics.ConvertDpToPixels(_height);
		}

		private int GetWidthDensity()
		{
			return (int)Resources.DisplayMetrics.ConvertDpToPixels(_width);
		}

		private Rect CalculateProgressViewRect(Rect viewRect)
		{
			// Example: a 400 px wide bar with Progress 0.25 gets a 100 px filled part; Progress 1
			// fills the whole width.
			var right = viewRect.Left + GetProgressBarWidth(viewRect.Width());
			return new Rect(viewRect.Left, viewRect.Top, right, viewRect.Bottom);
		}

		private int GetProgressBarWidth(float totalWidth)
		{
			// The cast truncates toward zero, so 0.333 of 100 px gives 33 px.
			return (int) (_progress*totalWidth);
		}

		private void ChangeProgressColor()
		{
			_progressView?.SetBackgroundColor(_progressBarColor);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
