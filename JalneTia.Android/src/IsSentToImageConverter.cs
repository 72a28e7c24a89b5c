/*
 * Maps a bool to one of two drawables for display: the sent-mail resource for true, and a
 * transparent 20 by 18 dip rectangle for false. Both drawables are built once in the constructor,
 * and the same instances are returned on every call; the converter only works one way.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace JalneTia
{
    public class IsSentToImageConverter : ITypeConverter
    {
        private Context _context;
        private Drawable _isSentImage;
        private Drawable _isNotSentImage;

        public IsSentToImageConverter(Context context)
        {
            _context = context;
            _isSentImage = CreateMessageIcon(true);
            _isNotSentImage = CreateMessageIcon(false);
        }

        public object Convert(object value)
        {
            // A null or non-bool value throws here, from the unboxing cast.
            var isSent = (bool)value;

            if (isSent)
            {
                return _isSentImage;
            }

            return _isNotSentImage;
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }

        private Drawable CreateMessageIcon(bool isSent)
        {
            if (isSent)
            {
                return _context.Resources.GetDrawable(Resource.Drawable.generic_ic_SentMail);
            }
            else
            {
                // An empty shape with a fixed intrinsic size and transparent paint, so it draws
                // nothing but still reports a size.
                var emptyIcon = new ShapeDrawable(new RectShape());
                emptyIcon.SetIntrinsicWidth(_context.DipsToPixels(20));
                emptyIcon.SetIntrinsicHeight(_context.DipsToPixels(18));
                emptyIcon.Paint.Color = Color.Transparent;
                return emptyIcon;
            }
        }
    }
}
