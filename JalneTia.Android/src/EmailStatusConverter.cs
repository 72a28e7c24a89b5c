/*
 * Converts an email event type into a status icon for display. Sent or delivered, opened and
 * failed each get their own image, while null or any other type gets a transparent placeholder.
 * All images are built once in the constructor and shared by every Convert call, and conversion
 * runs one way only.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using JalneTia.Common;
using JalneTia;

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
            {
                return _emptyImage;
            }

            // A non-null value is expected to be a boxed EntityEventType, and the cast fails for
            // any other type.
            switch ((EntityEventType)value)
            {
                case EntityEventType.EmailDelivered:
                // Delivered and sent share the sent icon.
                case EntityEventType.EmailSent:
                    return _sentImage;
                case EntityEventType.EmailOpened:
                    return _viewedImage;
                case EntityEventType.EmailFailed:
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
        /// Builds a transparent 22 by 20 dp rectangle, converted to pixels for the context's
        /// density. A row without a status still takes up icon space but draws nothing.
        /// </summary>
        private Drawable CreateEmptyImage()
        {
            var emptyImage = new ShapeDrawable(new RectShape());
            emptyImage.SetIntrinsicWidth(_context.DipsToPixels(22));
            emptyImage.SetIntrinsicHeight(_context.DipsToPixels(20));
            emptyImage.Paint.Color = global::Android.Graphics.Color.Transparent;
            return emptyImage;
        }
    }
}
