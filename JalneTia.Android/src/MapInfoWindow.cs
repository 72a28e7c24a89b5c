/*
 * Builds a two-line map info window. The full constructor stores the title, subtitle, text sizes
 * and device density, then adds a nested vertical layout that holds black title and subtitle text
 * views. Text sizes come in unscaled units and are multiplied by the density to give pixel sizes.
 * The inner layout's minimum size is measured from both strings, so it fits the wider line and
 * both line heights plus padding. The other constructors only call the base and add no content.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace JalneTia
{
	public class MapInfoWindow : LinearLayout
	{
		readonly string _title;
		readonly string _subTitle;
		readonly float _titleTextSize;
		readonly float _subTitleTextSize;
		readonly float _deviceDensity;

      public MapInfoWindow(Context context, string title, string subtitle, float titleTextSize, float subTitleTextSize, float deviceDensity) : this(context)
		{
		    _title = title;
		    _subTitle = subtitle;
		    _titleTextSize = titleTextSize;
		    _subTitleTextSize = subTitleTextSize;
		    _deviceDensity = deviceDensity;

		    GetInfoViewContent();

		    Orientation = Orientation.Vertical;
		    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
		    SetWillNotDraw(false);
		}

		void GetInfoViewContent()
		{
		    var  titleView = new TextView(Context);
            titleView.SetTextColor(Color.Black);
            titleView.SetTextSize(Android.Util.ComplexUnitType.Px, _titleTextSize*_deviceDensity);
            titleView.SetText(_title, TextView.BufferType.Normal);

            var subTitle = new TextView(Context);
            subTitle.SetTextColor(Color.Black);
            subTitle.SetText(_subTitle, TextView.BufferType.Normal);
            subTitle.SetTextSize(Android.Util.ComplexUnitType.Px, _subTitleTextSize*_deviceDensity);

            var viewSubLayout = GetViewSubLayout();
		    viewSubLayout.AddView(titleView);
            viewSubLayout.AddView(subTitle);
		    AddView(viewSubLayout);
		}

		LinearLayout GetViewSubLayout()
		{
			var titleTextSize = DrawingHelper.StringSize(_title, _titleTextSize * _deviceDensity);
			var subTitleTextSize = DrawingHelper.StringSize(_subTitle, _subTitleTextSize * _deviceDensity);

			// This is 2 units scaled by density, so at density 3 each padding is 6 px.
			var viewPadding = 2 * _deviceDensity;

			// Three paddings sit above the title, between the lines and below the subtitle. For
			// example, line heights of 40 and 30 px at density 3 give 6 + 40 + 6 + 30 + 6 = 88 px.
			var viewHeight = (int)(viewPadding + titleTextSize.Height + viewPadding + subTitleTextSize.Height + viewPadding);
			// The width adds no padding and takes only the wider of the two measured strings.
			var viewWidth = (int)Math.Max(titleTextSize.Width, subTitleTextSize.Width);

			return new LinearLayout(Context) { Orientation = Orientation.Vertical }
				.Action(x =>
					   {
							x.SetMinimumHeight(viewHeight);
							x.SetMinimumWidth(viewWidth);
							x.SetBackgroundColor(Color.Transparent);
					   });
		}

		public MapInfoWindow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public MapInfoWindow(Context context) : base(context)
		{
		}

		public MapInfoWindow(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public MapInfoWindow(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public MapInfoWindow(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
		}
	}
}
