/*
 * Lays out an image followed by a text caption in a horizontal row, vertically centred and sized
 * to its content. Setting Image or Caption to its current value does nothing; otherwise the
 * matching child view is updated. SetTextDipSize and SetTextColor return the control so calls can
 * be chained.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia.Framework.Controls
{
	public class LabelImage : LinearLayout
	{
		private readonly ImageView _imageView;
		private readonly TextView _labelView;
		private string _caption;
		private Bitmap _image;

		public LabelImage(Context context) : base(context)
		{
			_imageView = new ImageView(context);
			_labelView = new TextView(context);
			Initialize();
		}

		public Bitmap Image
		{
			get { return _image; }
			set
			{
				if (value == _image)
					return;

				_image = value;
				_imageView.SetImageBitmap(_image);
			}
		}

		public string Caption
		{
			get { return _caption; }
			set
			{
				if (value == _caption)
					return;

				_caption = value;
				_labelView.SetText(_caption, TextView.BufferType.Normal);
			}
		}

		private void Initialize()
		{
			// SetPadding takes pixels, so this padding does not scale with density; the label gets
			// it only on its left to separate it from the image.
			const int padding = 5;
			LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			Orientation = Orientation.Horizontal;
			SetGravity(GravityFlags.CenterVertical);
			SetPadding(padding,padding,padding,padding);
			_labelView.SetPadding(padding, 0, 0, 0);

			AddView(_imageView);
			AddView(_labelView);
		}

		public LabelImage SetTextDipSize(float size)
		{
			_labelView?.SetTextSize(ComplexUnitType.Dip, size);
			return this;
		}

		public LabelImage SetTextColor(Color color)
		{
			_labelView?.SetTextColor(color);
			return this;
		}
	}
}
