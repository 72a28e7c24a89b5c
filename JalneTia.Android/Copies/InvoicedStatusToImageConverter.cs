using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace JalneTia
{
	/// <summary>
	/// Converts an invoiced status value to an image.
	/// </summary>
	public class InvoicedStatusToImageConverter : ITypeConverter
	{
		/// <summary>
		/// Holds the range colors.
		/// </summary>
		private static readonly Color _nonBillableColor = ColorHelper.FromHexString (StyleHelper.Spark);
		private static readonly Color _notInvoicedColor = ColorHelper.FromHexString (StyleHelper.Laser);
		private static readonly Color _invoicedColor = ColorHelper.FromHexString (StyleHelper.LunchBox);

		/// <summary>
		/// The cached images.
		/// </summary>
		private static Dictionary<Color, Drawable> _images = new Dictionary<Color, Drawable> ();

		/// <summary>
		/// The context.
		/// </summary>
		private Context _context;

		/// <summary>
		/// Initializes a new instance of the <see cref="JalneTia.InvoicedStatusToImageConverter"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public InvoicedStatusToImageConverter (Context context)
		{
			_context = context;
		}

		/// <summary>
		/// Convert the specified value to an image.
		/// </summary>
		/// <param name="value">Value.</param>
		public object Convert (object value)
		{
			// The value must be an InvoicedStatus; null or another type throws on this cast.
			var status = (InvoicedStatus)value;
			var color = InvoicedStatusToColor (status);

			Drawable image;

			if (!_images.TryGetValue (color, out image)) {
				// The drawable is built with the context of the first converter that needs that
				// colour and is then reused for every later view.
				image = CreateMessageIcon (color);
				_images.Add (color, image);
			}

			return image;
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		/// <param name="value">Value.</param>
		public object ConvertBack (object value)
		{
			throw new System.NotSupportedException ();
		}

		private Color InvoicedStatusToColor (InvoicedStatus status)
		{
			switch (status) {
			case InvoicedStatus.NonBillable:
				return _nonBillableColor;
			case InvoicedStatus.NotInvoiced:
				return _notInvoicedColor;
			// Any status other than NonBillable or NotInvoiced, including values added later, is
			// drawn in the invoiced colour.
			default:
				return _invoicedColor;
			}
		}

		private Drawable CreateMessageIcon (Color color)
		{
			var messageIcon = new ShapeDrawable (new OvalShape ());
			// A 14-dip circle; on a 2.0-density screen that is 28 by 28 pixels.
			int size = _context.DipsToPixels (14);
			messageIcon.SetIntrinsicWidth (size);
			messageIcon.SetIntrinsicHeight (size);
			messageIcon.Paint.Color = color == Color.Transparent ? Color.Transparent : color;
			return messageIcon;
		}
	}
}
