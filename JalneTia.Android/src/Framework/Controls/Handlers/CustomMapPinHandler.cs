/*
 * Sets a map pin's marker icon from the pin's file image, decoded from disk and resized for the
 * screen density. One PinImage mapping is appended to the shared mapper on first construction.
 * Each call skips the pin when there is no MAUI context, when the image is not a FileImageSource,
 * or when the file matches the last one applied. Otherwise it records the file name, then decodes
 * and scales the image and sets the icon on the pin's MarkerOptions.
 */
using Android.Graphics;

using Microsoft.Maui.Maps.Handlers;
using Microsoft.Maui.Maps;
using JalneTia.Common.Presentation.Components.Map;
using Microsoft.Maui.Controls;

using Android.Gms.Maps.Model;

namespace JalneTia.Framework.Controls.Handlers
{
    public class CustomMapPinHandler : MapPinHandler
    {
        /// <summary>
        /// The scale that source images are treated as having. ScaleImage divides it by the display
        /// density to get the shrink ratio.
        /// </summary>
        const float _originalImageScale = 4.0f;

        public string ImageReference { get; private set; }

        public CustomMapPinHandler()
        {
            RegisterHandlerProperties();
        }

        private static bool _mappingRegistered;

        private void RegisterHandlerProperties()
        {
            // The mapper is static and shared, so the mapping is appended once, and each call
            // goes to the pin's own handler.
            if (_mappingRegistered)
            {
                return;
            }
            _mappingRegistered = true;
            Mapper.AppendToMapping(nameof(MapPin.PinImage), (h, v) => (h as CustomMapPinHandler)?.OnPinImageChanged(h, v));
        }

        private void OnPinImageChanged(IMapPinHandler handler, IMapPin virtualView)
        {
            if (MauiContext == null || virtualView is not MapPin mapPin || handler is not CustomMapPinHandler customMapPinHandler || mapPin.PinImage is not FileImageSource fileImageSource)
            {
                return;
            }

            if (fileImageSource.File.Equals(customMapPinHandler.ImageReference ?? ""))
            {
                return;
            }

            // The name is stored before decoding, so a file that fails to decode is not tried
            // again until a different file is set.
            customMapPinHandler.ImageReference = fileImageSource.File;

            // The platform view of a map pin handler is a MarkerOptions object, so SetIcon changes
            // the options for this pin's marker.
            MarkerOptions androidOptions = handler.PlatformView;

            var newIcon = GetBitmapFromImageSource(fileImageSource);

            if (newIcon == null)
            {
                return;
            }

            androidOptions.SetIcon(newIcon);
        }

        private BitmapDescriptor GetBitmapFromImageSource(FileImageSource imageSource)
        {
            if (string.IsNullOrEmpty(imageSource.File))
            {
                return null;
            }

            // DecodeFile reads the path directly and returns null when it cannot decode it. Both
            // bitmaps are disposed as their using blocks end.
            using (Bitmap imageBitmap = BitmapFactory.DecodeFile(imageSource.File))
            {
                if (imageBitmap == null)
                {
                    return null;
                }

                // Scale the image
                using (Bitmap scaledBitmap = ScaleImage(imageBitmap))
                {
                    return BitmapDescriptorFactory.FromBitmap(scaledBitmap);
                }
            }
        }

        private Bitmap ScaleImage(Bitmap bitmap)
        {
            float density = MauiContext.Context.Resources.DisplayMetrics.Density;
            // At density 2.0 the ratio is 4 / 2 = 2, so a 200x100 file becomes 100x50. At density
            // 4.0 the ratio is 1 and the size is unchanged.
            float originalAndroidScale = _originalImageScale / density;

            float newWidth = bitmap.Width / originalAndroidScale;
            float newHeight = bitmap.Height / originalAndroidScale;

            // The int casts truncate fractional sizes, and passing false scales without bilinear
            // filtering.
            return Bitmap.CreateScaledBitmap(bitmap, (int)newWidth, (int)newHeight, false);
        }
    }
}
