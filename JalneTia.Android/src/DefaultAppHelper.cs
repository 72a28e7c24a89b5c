using Android.Content;
using Android.Webkit;
using AndroidX.Core.Content;
using Mellatra.Core.Application.Files;

namespace JalneTia;

    /// <summary>
    /// Opens a stored file in whatever app the device registers for its type.
    /// </summary>
    public class DefaultAppHelper
    {
        private readonly Context _context;

        public DefaultAppHelper(Context context)
        {
            _context = context;
        }

        public void LaunchDefaultAppForFile(string filePath)
        {
            // The path is remapped onto this context's own folders first, because the FileProvider
            // can only share files in folders it is configured for.
            var file = new Java.IO.File(GetFilePathN(Mellatra.Core.Application.Files.FileHelper.GetLocalStorageFileName(filePath)));
            var uri = FileProvider.GetUriForFile(_context, "com.dravaro.jalnetia.files", file);
            var extension = MimeTypeMap.GetFileExtensionFromUrl(uri.Path);
            var mimeType = GetMimetype(extension);
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, mimeType);
            // Grants the viewer read access to the content URI; without that flag the viewer
            // cannot open the file.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.GrantReadUriPermission);
            
            try
            {
                _context.StartActivity(intent);
            }
            catch(ActivityNotFoundException)
            {
                var message = string.Format(AppStrings.DocumentViewerNotFound, extension);
                ServiceManager.UserInterfaceService.Alert(message);
            }
        }

        string GetMimetype(string extension)
        {
            return MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.ToLower());
        }

        /// <summary>
        /// The path after the cache or files part is kept and placed in the matching folder of
        /// this context.
        /// </summary>
        public string GetFilePathN(string originalFilePath)
        {
            // Files under the application directory do not require permissions, so we will just return the original path.
            if (originalFilePath.Contains(_context.DataDir.Path))
            {
                return originalFilePath;
            }

            // Check for paths to the cache folder or local storage.
            // We check for /0/ since there can be multiple storage devices, but we only use the internal device.
            if (originalFilePath.Contains("/cache/"))
            {
                // A path with "/0/" is taken to be primary external storage, so the external cache
                // folder is used; otherwise the internal one.
                var folder = originalFilePath.Contains("/0/")
                    ? _context.ExternalCacheDir
                    : _context.CacheDir;

                return $"{folder.Path}/{originalFilePath.Substring(originalFilePath.IndexOf("/cache/") + "/cache/".Length)}";
            }

            if (originalFilePath.Contains("/files/"))
            {
                var folder = originalFilePath.Contains("/0/")
                    ? _context.GetExternalFilesDir(null)
                    : _context.FilesDir;

                return $"{folder.Path}/{originalFilePath.Substring(originalFilePath.IndexOf("/files/") + "/files/".Length)}";
            }

            return originalFilePath;
        }
}
