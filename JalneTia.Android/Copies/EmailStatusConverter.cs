/*
 * Turns an email event type into the status icon for a list row: sent, viewed, failed, or a
 * transparent placeholder for anything else. The three icons and the placeholder are created once
 * in the constructor, and every Convert call returns those same instances. Conversion goes one way
 * only, because ConvertBack throws NotSupportedException.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace JalneTia
{
    public class EmailStatusConverter : ITypeConverter
    {
        private Context _context;
        private BitmapDrawable _sentImage;
        private BitmapDrawable _viewedImage;
        private BitmapDrawable _failedImage;
        private Drawable _emptyImage;

        public EmailStatusConverter(Context context)
        {
            _context = context;

            _sentImage = ImageSourceHelper.EmailSentIcon.ToBitmapDrawable(_context);
            _viewedImage = ImageSourceHelper.EmailViewedIcon.ToBitmapDrawable(_context);
            _failedImage = ImageSourceHelper.EmailFailedIcon.ToBitmapDrawable(_context);

            _emptyImage = CreateEmptyImage();
        }

        public object Convert(object value)
        {
            if (value == null)
                return _emptyImage;
            // A non-null value that is not an EntityEventType makes this cast throw
            // InvalidCastException. Queued and soft-bounce events show the sent icon, and only an
            // open event shows the viewed icon.
            switch ((EntityEventType)value)
            {
                case EntityEventType.Sent:
                case EntityEventType.SendEmailQueued:
                case EntityEventType.EmailFeedbackSoftBounce:
                    return _sentImage;
                case EntityEventType.EmailFeedbackOpen:
                    return _viewedImage;
                case EntityEventType.SendEmailFailed:
                    return _failedImage;
                default:
                    return _emptyImage;
            }
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A transparent 22 by 20 dp rectangle, so a row without a status still reserves room for
        /// the icon.
        /// </summary>
        private Drawable CreateEmptyImage()
        {
            var retVal = new ShapeDrawable(new RectShape());
            retVal.SetIntrinsicWidth(_context.DipsToPixels(22));
            retVal.SetIntrinsicHeight(_context.DipsToPixels(20));
            retVal.Paint.Color = Color.Transparent;
            return retVal;
        }
    }
}
