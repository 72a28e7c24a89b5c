/*
 * Turns a job status into a small filled circle in the status's highlight colour, for use as a
 * binding image. Drawables are cached by colour in a static dictionary, so each colour's circle is
 * built once and reused. ConvertBack throws.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace JalneTia
{
    public class JobStatusToImageConverter : ITypeConverter
    {
        /// <summary>
        /// The cache is static and shared by every converter instance. The circle size comes from
        /// the context of whichever instance first built that colour.
        /// </summary>
        private static Dictionary<Color, Drawable> _images = new Dictionary<Color, Drawable>();

        private Context _context;

        public JobStatusToImageConverter(Context context)
        {
            _context = context;
        }

        #region ITypeConverter Members

        public object Convert(object value)
        {
            var status = (JobStatusEntity)value;

            // A null status falls back to transparent, which yields an invisible 14-dip circle.
            Color color = status != null ? ColorHelper.FromColorAsInt(status.HighlightColourAsInt) : Android.Graphics.Color.Transparent;

            Drawable image;
            if (!_images.TryGetValue(color, out image))
            {
                image = CreateMessageIcon(color);
                _images.Add(color, image);
            }

            return image;
        }

        private Drawable CreateMessageIcon(Color color)
        {
            var drawable = new ShapeDrawable(new OvalShape());

            int size = _context.DipsToPixels(14);

            drawable.SetIntrinsicWidth(size);
            drawable.SetIntrinsicHeight(size);

            if (color == Color.Transparent)
                drawable.Paint.Color = Color.Transparent;
            else
                drawable.Paint.Color = color;

            return drawable;
        }

        public object ConvertBack(object value)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
