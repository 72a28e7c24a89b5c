/*
 * Sends an image chooser intent through the main activity and awaits its result. It then copies
 * each returned content URI into the cache directory, so callers get ordinary file paths. The
 * single-photo method runs the same path with multiple selection off and takes the first path, or
 * null when no path came back.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Mellatra.Core.Infrastructure.FilePickers.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Picks photos with the system picker through the main activity and copies each picked image
    /// into the app's cache, returning the copies' paths (empty when the pick is cancelled).
    /// </summary>
    public class ImagePickerService : IImagePickerService
    {
        private const int PickPhotoRequestCode = 4301;

        public async Task<string> PickPhotoAsync(string pickerTitle = "")
        {
            return (await PickAsync(pickerTitle, false)).FirstOrDefault();
        }

        public Task<string[]> PickPhotosAsync(string pickerTitle = "")
        {
            return PickAsync(pickerTitle, true);
        }

        private static async Task<string[]> PickAsync(string pickerTitle, bool allowMultiple)
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, allowMultiple);

            var activity = MainActivity.Instance;
            var uris = await activity.StartActivityForResultAsync(Intent.CreateChooser(intent, pickerTitle), PickPhotoRequestCode);

            // Null URIs and streams that cannot be opened are dropped, so the array can be shorter
            // than the user's selection.
            return uris.Where(uri => uri != null).Select(uri => CopyToCache(activity, uri)).Where(path => path != null).ToArray();
        }

        private static string CopyToCache(Context context, Android.Net.Uri uri)
        {
            using var input = context.ContentResolver.OpenInputStream(uri);
            if (input == null)
                return null;

            var fileName = uri.LastPathSegment ?? System.Guid.NewGuid().ToString("N");
            // GetFileName keeps only the last segment, so the copy lands directly in the cache
            // folder.
            var path = Path.Combine(context.CacheDir.AbsolutePath, Path.GetFileName(fileName));
            // File.Create replaces any earlier cached copy that has the same name.
            using var output = File.Create(path);
            input.CopyTo(output);
            return path;
        }
    }
}
