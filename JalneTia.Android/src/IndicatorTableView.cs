/*
 * A centred, fixed-height caption bar whose visibility follows its text. Setting Caption hides the
 * view when the text is null or empty and shows it otherwise.
 */
using System;
using Android.Content;
using Android.Util;
using GravityFlags = Android.Views.GravityFlags;
using ViewStates = Android.Views.ViewStates;

namespace JalneTia
{
	public class IndicatorTableView : TextView
	{
		private string _caption;
		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption = value;
				UpdateMessage(_caption);
			}
		}

		public IndicatorTableView(Context context, string caption)
			: base(context)
		{
			// The constructor writes the field directly, so an empty initial caption doesn't hide
			// the view. Only the Caption setter changes visibility.
			_caption = caption;
			SetupLookAndFeel();
		}

		private void SetupLookAndFeel()
		{
			SetupColors();
			Text = _caption;

			Gravity = GravityFlags.Center;

			var textSize = Resources.GetDimensionPixelSize(Resource.Dimension.md_text_size);
			// GetDimensionPixelSize already returns pixels, so the size is applied with the Px
			// unit to avoid scaling it a second time.
			SetTextSize(ComplexUnitType.Px, textSize);

			SetHeight(Resources.GetDimensionPixelSize(Resource.Dimension.xl_spacing));
		}

		private void SetupColors()
		{
			this.SetBackgroundColor(ColorHelper.Aluminium);
			SetTextColor(ColorHelper.TextColor);
		}

		private void UpdateMessage(string caption)
		{
			if (String.IsNullOrEmpty(caption))
			{
				Visibility = ViewStates.Gone;
			}
			else
			{
				Visibility = ViewStates.Visible;
			}
			Text = _caption;
		}
	}
}
