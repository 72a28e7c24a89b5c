/*
 * Converts a job status into a small filled circle drawn in the status's highlight colour, for use
 * as a list icon. The drawables are cached in a static dictionary keyed by colour and shared by
 * every converter instance. Each colour's circle is therefore created once, sized with the context
 * of whichever converter first asked for it. A null status maps to a transparent circle, and
 * ConvertBack is not supported.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using System.Collections.Generic;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobStatusToImageConverter : ITypeConverter
    {
        private Context _context;

        /// <summary>
        /// The cache lives for the whole process and is never cleared.
        /// </summary>
        static Dictionary<Color, Drawable> _images = new Dictionary<Color, Drawable>();

        public JobStatusToImageConverter(Context context)
        {
            _context = context;
        }

        public object Convert(object value)
        {
            var jobStatus = (JobStatusEntity)value;

            Drawable image;

            var color = jobStatus == null ? Color.Transparent : ColorHelper.FromColorAsInt(jobStatus.HighlightColourAsInt);
            // Two statuses with the same highlight colour get back the same Drawable instance.
            // Every null status shares one transparent circle.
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

        private Drawable CreateMessageIcon(Color color)
        {
            var baseShape = new ShapeDrawable(new OvalShape());
            // The circle is 14 dips across, converted to pixels with this converter's context.
            var size = _context.DipsToPixels(14);
            baseShape.SetIntrinsicWidth(size);
            baseShape.SetIntrinsicHeight(size);

            if(color == Color.Transparent)
            {
                baseShape.Paint.Color = Color.Transparent;
            }
            else
            {
                baseShape.Paint.Color = color;
            }

            return baseShape;
        }
    }
}
