using System.Drawing;
using Android.Graphics;
using Mellatra.Core.Infrastructure.Images.Interfaces;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    /// <summary>
    /// Reads an image file's pixel size from its header without decoding the pixels; null when
    /// the file is missing or not an image.
    /// </summary>
    public class ImageUtilityService : IImageUtilityService
    {
        public SizeF? GetImageSize(FileImageSource source)
        {
            if (string.IsNullOrEmpty(source?.File) || !System.IO.File.Exists(source.File))
                return null;

            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(source.File, options);

            if (options.OutWidth <= 0 || options.OutHeight <= 0)
                return null;

            return new SizeF(options.OutWidth, options.OutHeight);
        }
    }
}
