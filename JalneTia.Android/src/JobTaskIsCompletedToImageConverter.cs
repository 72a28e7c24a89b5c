/*
 * Converts a task's completed flag into a left-hand icon. True gives a ticked checkbox drawable
 * from resources, and false gives a transparent 16-dip square that is not visible but still has a
 * size. The constructor builds both drawables once, and every call returns one of those same two
 * instances. ConvertBack is not supported.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace JalneTia
{
    public class JobTaskIsCompletedToImageConverter : ITypeConverter
    {
        private Context _context;
        private Drawable _isCompletedImage;
        private Drawable _isNotCompleteImage;

        public JobTaskIsCompletedToImageConverter(Context context)
        {
            _context = context;
            _isCompletedImage = CreateMessageIcon(true);
            _isNotCompleteImage = CreateMessageIcon(false);
        }

        public object Convert(object value)
        { 
            // Unboxing to bool throws if the value is null or not a bool.
            return ((bool)value) ? _isCompletedImage : _isNotCompleteImage;
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }

        private Drawable CreateMessageIcon(bool isCompleted)
        {
            if (isCompleted)
            {
                return _context.Resources.GetDrawable(Resource.Drawable.icon_checkbox_ticked_small_daiy);
            }

            // The not-completed square has an intrinsic size of 16 by 16 dips, converted to
            // pixels.
            var baseShape = new ShapeDrawable(new RectShape());
            baseShape.SetIntrinsicWidth(_context.DipsToPixels(16));
            baseShape.SetIntrinsicHeight(_context.DipsToPixels(16));
            baseShape.Paint.Color = Color.Transparent;

            return baseShape;
        }
    }
}
