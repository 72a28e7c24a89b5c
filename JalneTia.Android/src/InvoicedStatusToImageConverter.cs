/*
 * Turns an InvoicedStatus into a small colored circle drawable. Non-billable, not invoiced and
 * every other status each get their own color. Drawables are cached per color in a static
 * dictionary, so each color's circle is built once and then shared by all converter instances.
 * Conversion runs one way only, and ConvertBack throws.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using ColorExtensions = Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions;

namespace JalneTia
{
    public class InvoicedStatusToImageConverter : ITypeConverter
    {
        private Context _context;
        private static readonly Color _nonBillableColor = ColorExtensions.ToAndroid(StyleHelper.Spark);
        private static readonly Color _notInvoicedColor = ColorExtensions.ToAndroid(StyleHelper.Laser);
        private static readonly Color _invoicedColor = ColorExtensions.ToAndroid(StyleHelper.LunchBox);

        /// <summary>
        /// Keyed by color, so it holds at most three entries. Each circle is sized with the context
        /// of whichever converter first needed that color.
        /// </summary>
        private static Dictionary<Color, Drawable> _images = new Dictionary<Color, Drawable>();

        public InvoicedStatusToImageConverter(Context context)
        {
            _context = context;
        }

        public object Convert(object value)
        {
            // The value must be an InvoicedStatus; a null or any other type makes the cast throw.
            var status = (InvoicedStatus)value;
            var color = InvoicedStatusToColor(status);
            Drawable image;
            if (!_images.TryGetValue(color, out image))
            {
                image = CreateMessageIcon(color);
                _images.Add(color, image);
            }
            return image;
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }

        private Color InvoicedStatusToColor(InvoicedStatus status)
        {
            switch (status)
            {
                case InvoicedStatus.NonBillable:
                    return _nonBillableColor;
                case InvoicedStatus.NotInvoiced:
                    return _notInvoicedColor;
                // Any status other than NonBillable and NotInvoiced falls through to the invoiced
                // color.
                default:
                    return _invoicedColor;
            }
        }

        private Drawable CreateMessageIcon(Color color)
        {
            var result = new ShapeDrawable(new OvalShape());
            // The circle is 14 units wide and high, converted to pixels through the context's
            // DipsToPixels.
            var size = _context.DipsToPixels(14);
            result.SetIntrinsicWidth(size);
            result.SetIntrinsicHeight(size);
            result.Paint.Color = color == Color.Transparent ? Color.Transparent : color;
            return result;
        }
    }
}
