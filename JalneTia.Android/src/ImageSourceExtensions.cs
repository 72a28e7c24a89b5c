/*
 * Turns a MAUI image source, or an Android drawable resource id, into a BitmapDrawable. One
 * FileImageSourceHandler, made in the static constructor, loads the image for every call.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using ImageSource = Microsoft.Maui.Controls.ImageSource;

namespace JalneTia;

public static class ImageSourceExtensions
{
    static readonly FileImageSourceHandler _imageLoaderSourceHandler;

    static ImageSourceExtensions()
    {
        _imageLoaderSourceHandler = new FileImageSourceHandler();
    }


    public static BitmapDrawable ToBitmapDrawable(this ImageSource imageSource, Context context)
    {
        // The asynchronous load runs through AsyncHelper.RunSync, so this method can hand back the
        // drawable itself rather than a task.
        return AsyncHelper.RunSync(async () =>
        {
            var bitmap = await _imageLoaderSourceHandler.LoadImageAsync(imageSource, context);

            var bitmapDrawable = new BitmapDrawable(context.Resources, bitmap);

            return bitmapDrawable;
        });
    }

    /// <summary>
    /// The drawable resource with this id, decoded as a bitmap.
    /// </summary>
    public static BitmapDrawable ToBitmapDrawable(this int resourceId, Context context)
    {
        return new BitmapDrawable(context.Resources, Android.Graphics.BitmapFactory.DecodeResource(context.Resources, resourceId));
    }
}
