/*
 * Checks a file URI shared with the app, gathers its name and size, and hands its full contents to
 * a callback as an OpenFileNotification. ProcessFile stores the URI, resolver and callback in
 * fields, because the work may continue later inside a storage-permission callback. Content URIs
 * go straight to TryStartFileProcessing. Other schemes first ask for storage permission and
 * continue from its callback. The file is then rejected with an alert if it is too large, empty or
 * has no usable extension; otherwise it is read into memory. Any exception along the way is
 * logged, reported and shown as a generic error.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Webkit;
using Java.IO;
using Uri = Android.Net.Uri;

namespace JalneTia
{
    public class FileNotificationProcessor
    {
        private Uri _fileUriToProcess;
        private Action<OpenFileNotification> _callback;
        private ContentResolver _contentResolver;
        private FileDetails _fileDetails;

        public void ProcessFile(Uri fileToProcess, ContentResolver contentResolver, Action<OpenFileNotification> callback)
        {
            // This returns true when either argument is null, so ProcessFile does nothing in that
            // case.
            if (IsNotificationValid(fileToProcess, contentResolver))
            {
                return;
            }

            // Setup must run before EvaluateFileSchema, because IsContentSchemaUri reads
            // _fileUriToProcess.
            Setup(fileToProcess, contentResolver, callback);
            EvaluateFileSchema(TryStartFileProcessing);
        }

        private bool IsNotificationValid(Uri fileToProcess, ContentResolver contentResolver)
        {
            return fileToProcess == null || contentResolver == null;
        }

        private void Setup(Uri fileUriToProcess, ContentResolver contentResolver, Action<OpenFileNotification> callback)
        {
            _fileUriToProcess = fileUriToProcess;
            _callback = callback;
            _contentResolver = contentResolver;
        }

        private void EvaluateFileSchema(Action onPermissionGranted)
        {
            if (IsContentSchemaUri())
            {
                onPermissionGranted?.Invoke();
                return;
            }

            // For non-content schemes, processing continues only when the permission check invokes
            // its callback.
            AskForStoragePermission(onPermissionGranted);
        }

        private void AskForStoragePermission(Action onPermissionGranted)
        {
            var serviceManager = (MonoDroidServiceManager)ServiceManager.Current;
            serviceManager.CheckForStoragePermissions(() =>
            {
                onPermissionGranted?.Invoke();
            });
        }

        private bool IsContentSchemaUri()
        {
            return _fileUriToProcess.Scheme == "content";
        }

        private void TryStartFileProcessing()
        {
            try
            {
                _fileDetails = GetFileDetails();
                
                // The size limit is checked first. A zero-byte file passes this check and is then
                // reported as an incorrect format below.
                if (!IsFileSizeValid(_fileDetails.Size))
                {
                    ShowInvalidFileSizeDialog();
                    return;
                }
                
                if (IsFileSizeZero(_fileDetails.Size) || !HasValidExtension(_fileDetails.Name))
                {
                    ShowFileIncorrectFormatDialog();
                    return;
                }
                
                CreateOpenFileNotification();
            }
            catch (Exception exception)
            {
                HandleFileShareException(exception);
            }
        }

        /// <summary>
        /// If the display name has no extension, one is added from the resolver's MIME type. For
        /// example, "report" with "application/pdf" becomes "report.pdf". If the type yields no
        /// extension, the name ends in a bare dot, which HasValidExtension rejects.
        /// </summary>
        private string GetFileNameWithExtension(Uri fileUri, string fileName)
        {
            // The name is escaped so that characters such as spaces don't stop
            // GetFileExtensionFromUrl, which parses URL text, from finding the extension.
            var escapedFileName = System.Uri.EscapeDataString(fileName);
            
            if (UriContainsExtension(escapedFileName))
            {
                return fileName;
            }

            var mimeType = _contentResolver.GetType(fileUri);
            var mimeTypeMap = MimeTypeMap.Singleton;
            var extension = mimeTypeMap.GetExtensionFromMimeType(mimeType);

            return fileName + "." + extension;
        }

        private bool UriContainsExtension(string filename)
        {
            return !string.IsNullOrEmpty(MimeTypeMap.GetFileExtensionFromUrl(filename));
        }

        private FileDetails GetFileDetails()
        {
            if (!IsContentSchemaUri())
            {
                return GetFileDetailsFileScheme();
            }
            return GetFileDetailsContentScheme();
        }

        private FileDetails GetFileDetailsFileScheme()
        {
            var fileDetails = new FileDetails();

            var file = new Java.IO.File(_fileUriToProcess.Path);
            fileDetails.Name = file.Name;
            fileDetails.Size = file.Length();

            return fileDetails;
        }

        private FileDetails GetFileDetailsContentScheme()
        {
            var fileDetails = new FileDetails();

            // Reads only the first row. A failed query or missing column surfaces as an exception
            // that TryStartFileProcessing catches.
            var cursor = _contentResolver.Query(_fileUriToProcess, null, null, null, null);
            var sizeColumnId = cursor.GetColumnIndex(IOpenableColumns.Size);
            var nameColumnId = cursor.GetColumnIndex(IOpenableColumns.DisplayName);
            cursor.MoveToFirst();
            var fileName = cursor.GetString(nameColumnId);
            fileDetails.Name = GetFileNameWithExtension(_fileUriToProcess, fileName);
            fileDetails.Size = cursor.GetLong(sizeColumnId);

            return fileDetails;
        }

        private void CreateOpenFileNotification()
        {
            // Both schemes are read through the resolver, and the whole file is buffered in memory
            // before the callback runs. The size check above bounds how much is copied.
            using (var inputStream = _contentResolver.OpenInputStream(_fileUriToProcess))
            {
                using (var stream = new MemoryStream())
                {
                    inputStream.CopyTo(stream);
                    var bytes = stream.ToArray();
                    var openFileNotification = new OpenFileNotification(_fileDetails.Name, bytes);
                    _callback?.Invoke(openFileNotification);
                }
            }
        }

        private bool IsFileSizeZero(long fileSize)
        {
            return fileSize == 0;
        }

        private bool IsFileSizeValid(long fileSize)
        {
            return fileSize <= AppSettings.MaximumAttachmentSize;
        }

        private bool HasValidExtension(string filename)
        {
            // "a.pdf" splits into "a" and "pdf" and passes. "a." leaves an empty last part and
            // fails.
            if (!filename.Contains(".")) return false;

            var filenameParts = filename.Split('.');

            if (filenameParts.Length < 2) return false;
            
            return !string.IsNullOrEmpty(filenameParts.LastOrDefault());
        }

        private void ShowInvalidFileSizeDialog()
        {
            // Dividing by 1024 twice shows the limit in megabytes, e.g. 10485760 becomes 10.
            var maxFileSizeMb = AppSettings.MaximumAttachmentSize / 1024 / 1024;
            var message = string.Format(AppStrings.NoteAttachmentSizeError, maxFileSizeMb);
            ServiceManager.UserInterfaceService.Alert(null, message);
        }
        
        private void ShowFileIncorrectFormatDialog()
        {
            var message = AppStrings.NoteAttachmentIncorrectFormatError;
            ServiceManager.UserInterfaceService.Alert(null, message);
        }

        private void HandleFileShareException(Exception exception)
        {
            ExceptionHelper.HandleException(exception);
            ServiceManager.Current.ExceptionService.SendExceptionInBackground(exception);
            ServiceManager.UserInterfaceService.Alert(AppStrings.ErrorTitle, AppStrings.UnhandledExceptionMessage);
        }
    }

    public class FileDetails
    {
        public string Name { get; set; }
        public long Size { get; set; }
    }
}
