/*
 * Turns an Android URI picked for attachment into a name and bytes. It reads the file's name and
 * size and rejects empty or oversized files with an alert. It then buffers the bytes and passes
 * images through the image processing service. For details, descriptors and MIME type,
 * content-scheme URIs go through the ContentResolver, while any other URI is treated as a
 * filesystem path. The class also resolves the app's external media folder, generates capture file
 * names and builds FileProvider URIs. Errors inside ProcessFileAsync become an alert and a null
 * result rather than a throw.
 */
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Webkit;
using AndroidX.Core.Content;
using Java.IO;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Application.Files;
using Mellatra.Core.Models.Attachments;

namespace JalneTia;

using File = Java.IO.File;

    public class FileHelper
    {
        /// <summary>
        /// Only the exact scheme "content" matches. File URIs and URIs with no scheme take the
        /// path-based branches.
        /// </summary>
        private static bool IsContentSchemaUri(Android.Net.Uri fileUri)
        {
            return fileUri.Scheme == "content";
        }

        public static FileDetails GetFileDetails(Android.Net.Uri fileUri, ContentResolver contentResolve)
        {
            // A null URI goes to the path branch, which returns empty details: Name null and Size
            // 0.
            if (fileUri == null || !IsContentSchemaUri(fileUri))
                return GetFileDetailsFileScheme(fileUri);

            return GetFileDetailsContentScheme(fileUri, contentResolve);
        }

        private static FileDetails GetFileDetailsFileScheme(Android.Net.Uri fileUri)
        {
            var result = new FileDetails();
            if (fileUri == null)
                return result;

            // File.length reports 0 for a missing file, so such a path later fails the zero-size
            // check.
            var javaFile = new Java.IO.File(fileUri.Path);
            result.Name = javaFile.Name;
            result.Size = javaFile.Length();
            return result;
        }

        private static FileDetails GetFileDetailsContentScheme(Android.Net.Uri fileUri, ContentResolver contentResolver)
        {
            var result = new FileDetails();
            // A null projection asks for all columns. Only the first row is read; with no rows,
            // Name stays null and Size 0. The cursor is closed before returning.
            var cursor = contentResolver.Query(fileUri, null, null, null, null);
            int sizeIndex = cursor.GetColumnIndex(Android.Provider.MediaStore.MediaColumns.Size);
            int nameIndex = cursor.GetColumnIndex(Android.Provider.MediaStore.MediaColumns.DisplayName);

            if (cursor.MoveToFirst())
            {
                result.Name = cursor.GetString(nameIndex) ?? string.Empty;
                result.Size = cursor.GetLong(sizeIndex);
            }

            cursor.Close();
            return result;
        }

        public static Android.Net.Uri GetUriFromFile(File file, Context context)
        {
            // The authority must match a FileProvider declared by the app; DefaultAppHelper uses
            // the same one.
            return FileProvider.GetUriForFile(context, "com.dravaro.jalnetia.files", file);
        }

        public static Java.IO.FileDescriptor GetFileDescriptor(File file)
        {
            // The descriptor belongs to a newly opened FileInputStream on the file.
            return new FileInputStream(file).FD;
        }

        public static Java.IO.FileDescriptor GetFileDescriptor(Android.Net.Uri fileUri, ContentResolver contentResolver)
        {
            // Non-content URIs open their path directly; content URIs are opened read-only through
            // the resolver.
            if (!IsContentSchemaUri(fileUri))
                return GetFileDescriptor(new File(fileUri.Path));

            var parcelDescriptor = contentResolver.OpenFileDescriptor(fileUri, "r");
            return parcelDescriptor.FileDescriptor;
        }

        /// <summary>
        /// Returns a "Mellatra" subfolder of the app's external files folder for pictures or
        /// movies. Other media types use the root of that folder.
        /// </summary>
        public static File GetFileDirectory(MediaType mediaType)
        {
            // Left null for other media types. GetExternalFilesDir(null) then gives the root of
            // the app's external files folder.
            string directoryTypeString = null;

            switch (mediaType)
            {
                case MediaType.Image:
                    directoryTypeString = Android.OS.Environment.DirectoryPictures;
                    break;
                case MediaType.Video:
                    directoryTypeString = Android.OS.Environment.DirectoryMovies;
                    break;
            }

            // Detect if the application has external file for the given context and directory type.
            var directory = MainActivity.Instance.GetExternalFilesDir(directoryTypeString);
            // Needs MainActivity.Instance to be set. Mkdirs also creates any missing parent
            // folders.
            var mellatraDirectory = new File(directory, "Mellatra");
            
            // If the directory does not exist, create it.
            if (!mellatraDirectory.Exists())
            {
                mellatraDirectory.Mkdirs();
            }

            return mellatraDirectory;
        }

        public static string GenerateFileName(MediaType mediaType)
        {
            // Other media types leave both values null. These interpolate as empty, giving
            // "_<timestamp>.".
            string prefix = null;
            string extension = null;

            switch (mediaType)
            {
                case MediaType.Image:
                    prefix = "IMG";
                    extension = "jpg";
                    break;
                case MediaType.Video:
                    prefix = "Vid";
                    extension = "mp4";
                    break;
            }

            // Local time, with the hour on the 12-hour clock and no AM/PM marker.
            var timestamp = DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
            var fileName = $"{prefix}_{timestamp}.{extension}";
            return fileName;
        }

        public static bool IsFileSizeZero(long fileSize)
        {
            return fileSize == 0;
        }

        public static bool IsFileSizeValid(long fileSize)
        {
            // The limit is inclusive: a size equal to MaximumAttachmentSize passes.
            return fileSize <= AppSettings.MaximumAttachmentSize;
        }

        public static async Task<FileData> ProcessFileAsync(Android.Net.Uri fileUri, ContentResolver contentResolver, string errorMessage)
        {
            // Returns null early only when both arguments are null. A single null argument is left
            // to the checks and the catch below.
            if (fileUri == null && contentResolver == null)
            {
                return null;
            }

            try
            {
                var fileDetails = GetFileDetails(fileUri, contentResolver);
                var originalFileName = Mellatra.Core.Application.Files.FileHelper.NormalizeAttachmentFileName(fileDetails.Name);

                // An empty file is reported as an incorrect format, not a size error, and this
                // check runs before the limit check.
                if (IsFileSizeZero(fileDetails.Size))
                {
                    FileErrorHelper.ShowFileIncorrectFormatDialog(originalFileName);
                    return null;
                }

                if (!IsFileSizeValid(fileDetails.Size))
                {
                    FileErrorHelper.ShowInvalidFileSizeDialog(originalFileName);
                    return null;
                }

                // The whole file is buffered in memory. The reported size checked above bounds how
                // much is read.
                using (System.IO.Stream stream = contentResolver.OpenInputStream(fileUri))
                {             
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        stream.CopyTo(memoryStream);

                        // Detect file type to know if it is an image or not
                        var mimeTypeParent = GetMimeTypeParent(fileUri, contentResolver);
                        // Only the major type before '/' is compared, so any image subtype is
                        // processed. A null MIME type takes the raw path.
                        if(mimeTypeParent != null && mimeTypeParent.Split('/').FirstOrDefault().Equals("image", StringComparison.OrdinalIgnoreCase))
                        {
                            // Processing image
                            var assetPath = FileSystemHelper.ResolvePhysicalPath(fileUri, MainActivity.Instance);
                            // Only images reach the processing service, which receives the bytes,
                            // the resolved physical path, the name and the MIME type. Its response
                            // supplies the returned name and data.
                            var processingFileService = AppContext.GetService<IImageProcessingService>();
                            var request = new FileProcessRequest
                            {
                                Data = memoryStream.ToArray(),
                                AssetPath = assetPath,
                                FileName = originalFileName,
                                MimeType = mimeTypeParent
                            };
                            var processingFileResponse = await processingFileService.ProcessFileAsync(request);
                            return new FileData
                            {
                                Name = processingFileResponse.FileName, // File extension can be changed to jpeg.
                                Data = processingFileResponse.Data
                            };

                        }

                        // Raw 
                        return new FileData
                        {
                            Name = originalFileName,
                            Data = memoryStream.ToArray()
                        };
                    }
                }
            }
            catch(Exception e)
            {
                // Any failure, including one from the processing service, is reported in the
                // background and shown as a generic error alert. The caller gets null.
                FileErrorHelper.HandleknownException(e, errorMessage);
                return null;
            }
        }

        /// <summary>
        /// Returns the full MIME type, such as "image/png", and the caller splits it on '/'.
        /// Content URIs ask the resolver, and others map the path's extension. Either source may
        /// give null.
        /// </summary>
        private static string GetMimeTypeParent(Android.Net.Uri fileUri, ContentResolver contentResolver)
        {
            if (IsContentSchemaUri(fileUri))
            {
                return contentResolver.GetType(fileUri);
            }
            var fileExtension = MimeTypeMap.GetFileExtensionFromUrl(fileUri.Path);
            return MimeTypeMap.Singleton.GetMimeTypeFromExtension(fileExtension);
        }
}
