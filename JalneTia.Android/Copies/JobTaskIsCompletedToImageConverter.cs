/*
 * Turns a job task's IsCompleted flag into a row icon: a green checkmark resource when true, or a
 * transparent 16 dip square when false, so the icon slot keeps its size either way. Both drawables
 * are made once in the constructor, and every call returns one of those two instances.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace JalneTia
{
    public class JobTaskIsCompletedToImageConverter : ITypeConverter
    {
        private readonly Context _context;
        private readonly Drawable _isCompletedImage;
        private readonly Drawable _isNotCompleteImage;

        public JobTaskIsCompletedToImageConverter(Context context)
        {
            _context = context;

            _isCompletedImage = CreateMessageIcon(true);
            _isNotCompleteImage = CreateMessageIcon(false);
        }

        public object Convert(object value)
        {
            // The unboxing cast means a null or non-bool value throws.
            bool isCompleted = (bool)value;

            return isCompleted ? _isCompletedImage : _isNotCompleteImage;
        }

        public object ConvertBack(object value)
        {
            // Converting back is not supported, so only one-way bindings can use this converter.
            throw new System.NotSupportedException();
        }

        private Drawable CreateMessageIcon(bool isCompleted)
        {
            if (isCompleted)
                return _context.Resources.GetDrawable(Resource.Drawable.checkmark_green);

            var shapeDrawable = new ShapeDrawable(new RectShape());
            shapeDrawable.SetIntrinsicWidth(_context.DipsToPixels(16));
            shapeDrawable.SetIntrinsicHeight(_context.DipsToPixels(16));
            shapeDrawable.Paint.Color = Color.Transparent;
            return shapeDrawable;
        }
    }
}
