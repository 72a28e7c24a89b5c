/*
 * Opens a file in whichever installed app handles its type. LaunchDefaultAppForFile makes the file
 * world-readable and builds a URI: a FileProvider content URI on API 24 and later, or a plain file
 * URI before that. It then takes the MIME type from the URI's extension and starts a view intent.
 * GetFilePathN and MapToDir move cache and files paths into this app's own matching folders, so
 * the provider can serve them. If no app can open the file, an alert naming the extension is
 * shown.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Webkit;
using AndroidX.Core.Content;
using JalneTia;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace JalneTia {	
	public class DefaultAppHelper {
		private readonly Context _context;
		
		public DefaultAppHelper(Context context) {
			_context = context;
		}
		
		public void LaunchDefaultAppForFile(string filePath) {
			var file = new File(filePath);
			// The second argument false makes the file readable by every app, not only the owner.
			file.SetReadable(true, false);

			Uri uri = null;
			// From API 24 on, passing file URIs to other apps throws, so a content URI is used;
			// the path is first remapped so it lies in a folder the provider can serve.
			if ((int)Build.VERSION.SdkInt >= 24) {
				file = new File(GetFilePathN(filePath));
				uri = FileProvider.GetUriForFile(_context, "com.mellatrahq.jalnetia.files", file);
			} else {
				uri = Uri.FromFile(file);
			}
			
			var extension = MimeTypeMap.GetFileExtensionFromUrl(uri.Path);
			var mimetype = GetMimetype(extension);
			var intent = new Intent(Intent.ActionView);
			
			intent.SetDataAndType(uri, mimetype);
			// GrantReadUriPermission lets the viewer app open the content URI.
			intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.GrantReadUriPermission);

			try {
				_context.StartActivity(intent);
			} catch (ActivityNotFoundException) {
				var message = string.Format(AppStrings.DocumentViewerNotFound, extension);
				ServiceManager.UserInterfaceService.Alert(message);
			}
		}
		
		string GetMimetype(string extension) {
			var mimetype = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.ToLower());
			return mimetype;
		}

		public string GetFilePathN(string originalFilePath) {
			// The path after the cache or files part is kept; it is then placed in the app's
			// matching cache or files folder.
			var dataDir = _context.DataDir;
			// The order of checks matters: paths already inside the data directory are kept as
			// they are, and a path containing both "/cache/" and "/files/" is treated as a cache
			// path.
			if (originalFilePath.Contains(dataDir.Path)) {
				return originalFilePath;
			}
			
			if (originalFilePath.Contains("/cache/")) {
				// A "/0/" segment picks the external directory, so
				// ".../0/Android/data/app/cache/docs/a.pdf" becomes ExternalCacheDir +
				// "/docs/a.pdf".
				var cacheDir = originalFilePath.Contains("/0/") ? _context.ExternalCacheDir : _context.CacheDir;
				return MapToDir(cacheDir, originalFilePath, "/cache/");
			}

			if (originalFilePath.Contains("/files/")) {
				var filesDir = originalFilePath.Contains("/0/") ? _context.GetExternalFilesDir(null) : _context.FilesDir;
				return MapToDir(filesDir, originalFilePath, "/files/");
			}
			
			return originalFilePath;
		}

		private string MapToDir(File dir, string originalFilePath, string segment) {
			// Everything after the first match of the segment is kept.
			var relativePath = originalFilePath.Substring(originalFilePath.IndexOf(segment, StringComparison.Ordinal) + segment.Length);
			return $"{dir.Path}/{relativePath}";
		}
	}
}
