/*
 * Takes a file URI shared into the app, checks the file's size and name, reads its bytes and hands
 * them to a callback as an OpenFileNotification. ProcessFile stores the URI, resolver and callback
 * in fields. For content URIs it then continues at once; for any other scheme it continues only
 * when the storage-permission check calls back. TryStartFileProcessing fills _fileDetails from
 * either a java File or a content-provider query. It rejects the file with an alert when it is
 * oversized, empty or has no extension; otherwise CreateOpenFileNotification reads the whole
 * stream into memory through the stored fields. An exception on that path is reported in the
 * background and shown as a generic error alert.
 */
using Android.Net;
using Android.Content;
using Android.Provider;
using Java.IO;
using Uri = Android.Net.Uri;
using System;
using Android.Webkit;
using System.Linq;
using System.IO;
using Android.Database;

namespace JalneTia
{
    public class FileNotificationProcessor
    {
        /// <summary>
        /// Set by Setup before any processing step runs, and read by the later steps instead of
        /// being passed as parameters; a second ProcessFile call overwrites them.
        /// </summary>
        private Uri _fileUriToProcess;
        private Action<OpenFileNotification> _callback;
        private ContentResolver _contentResolver;
        /// <summary>
        /// Filled by TryStartFileProcessing and read again by CreateOpenFileNotification for the
        /// name it passes on.
        /// </summary>
        private FileDetails _fileDetails;

        public void ProcessFile(Uri fileToProcess, ContentResolver contentResolver, Action<OpenFileNotification> callback)
        {
            // Returns true when either argument is null; in that case nothing is stored and the
            // callback is never called.
            if (IsNotificationValid(fileToProcess, contentResolver))
            {
                return;
            }

            Setup(fileToProcess, contentResolver, callback);
            // Setup must come first, because EvaluateFileSchema and every later step read the
            // fields it assigns.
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
            // content: URIs go on directly; any other scheme, such as file:, runs the continuation
            // only from the storage-permission callback.
            if (IsContentSchemaUri())
            {
                onPermissionGranted?.Invoke();
                return;
            }
            AskForStoragePermission(onPermissionGranted);
        }

        private void AskForStoragePermission(Action onPermissionGranted)
        {
            ((MonoDroidServiceManager)ServiceManager.Current).CheckForStoragePermissions(() =>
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
                // The size limit is checked before emptiness and extension, so an oversized file
                // without an extension gets the size alert, not the format alert.
                if (!IsFileSizeValid(_fileDetails.Size))
                {
                    ShowInvalidFileSizeDialog();
                    return;
                }

                // A zero-byte file counts as an incorrect format, as does a name such as "notes"
                // or "notes." whose last dot-separated part is missing or empty.
                if (IsFileSizeZero(_fileDetails.Size) ||
                    !HasValidExtension(_fileDetails.Name))
                {
                    ShowFileIncorrectFormatDialog();
                    return;
                }

                CreateOpenFileNotification();
            }
            catch (Exception ex)
            {
                // A failure anywhere above, including a failed query or stream open, ends here:
                // the exception is reported in the background, the user sees a generic error
                // alert, and the callback is not called.
                HandleFileShareException(ex);
            }
        }

        /// <summary>
        /// If the display name already yields an extension it is returned unchanged; otherwise an
        /// extension is taken from the MIME type the resolver reports for the URI and appended, so
        /// "scan" with application/pdf becomes "scan.pdf".
        /// </summary>
        private string GetFileNameWithExtension(Uri fileUri, string fileName)
        {
            // The name is percent-escaped before the check, so characters such as spaces are
            // encoded when MimeTypeMap parses it as a URL.
            var decodedEncodedFileName = System.Uri.EscapeDataString(fileName);
            if (UriContainsExtension(decodedEncodedFileName))
            {
                return fileName;
            }

            var mimeType = _contentResolver.GetType(fileUri);
            var extensionFromMimeType = MimeTypeMap
                .Singleton.GetExtensionFromMimeType(mimeType);
            return fileName + "." + extensionFromMimeType;
        }

        private bool UriContainsExtension(string filename)
        {
            // GetFileExtensionFromUrl gives an empty string when it finds no extension, which
            // counts as none here.
            var result = MimeTypeMap.GetFileExtensionFromUrl(filename);
            return !string.IsNullOrEmpty(result);
        }

        private FileDetails GetFileDetails()
        {
            // Any scheme other than content: is treated as a filesystem path and read with
            // java.io.File.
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
            // File.length() gives the size in bytes, and 0 for a file that does not exist, which
            // then fails the zero-size check.
            fileDetails.Size = file.Length();
            return fileDetails;
        }

        private FileDetails GetFileDetailsContentScheme()
        {
            var fileDetails = new FileDetails();
            // A null projection requests all columns; only the first row is read, giving the
            // provider's display name and size from OpenableColumns.
            var returnCursor = _contentResolver.Query(_fileUriToProcess, null, null, null, null);

            int sizeIndex = returnCursor.GetColumnIndex(OpenableColumns.Size);
            int nameIndex = returnCursor.GetColumnIndex(OpenableColumns.DisplayName);
            returnCursor.MoveToFirst();
            string name = returnCursor.GetString(nameIndex);
            // Only content-scheme names can get an extension appended; file-scheme names are used
            // as they are.
            fileDetails.Name = GetFileNameWithExtension(
                _fileUriToProcess, name);
            fileDetails.Size = returnCursor.GetLong(sizeIndex);

            return fileDetails;
        }

        private void CreateOpenFileNotification()
        {
            // ContentResolver.OpenInputStream also opens file: URIs, so this one path reads both
            // schemes; the whole file is copied into a byte array after the size check has passed.
            using (var fileStream = _contentResolver.OpenInputStream(_fileUriToProcess))
            using (var memStream = new MemoryStream())
            {
                fileStream.CopyTo(memStream);
                var content = memStream.ToArray();
                var openFileNotification =
                    new OpenFileNotification(_fileDetails.Name, content);
                // The callback runs inside the using blocks, so both streams are still open while
                // it runs; the byte array it receives comes from ToArray.
                _callback?.Invoke(openFileNotification);
            }
        }

        private bool IsFileSizeZero(long fileSize)
        {
            return fileSize == 0;
        }

        private bool IsFileSizeValid(long fileSize)
        {
            // The limit is inclusive: a file of exactly MaximumAttachmentSize bytes passes.
            return fileSize <= AppSettings.MaximumAttachmentSize;
        }

        private bool HasValidExtension(string filename)
        {
            // For "report.pdf" the split gives ["report", "pdf"], whose last part is non-empty, so
            // it passes; "report." gives a trailing empty part and fails.
            if(!filename.Contains("."))
            {
                return false;
            }

            var filenamePath = filename.Split('.');
            if(filenamePath.Length < 2)
            {
                return false;
            }

            return !string.IsNullOrEmpty(filenamePath
                .LastOrDefault());
        }

        private void ShowInvalidFileSizeDialog()
        {
            // The byte limit is divided by 1024 twice for the message, so a limit of 10,485,760
            // bytes is shown as 10.
            var maximumAttachmentSizeInMB = AppSettings.MaximumAttachmentSize / 1024 / 1024;
            var message = string.Format(AppStrings.NoteAttachmentSizeError, maximumAttachmentSizeInMB);
            ServiceManager.UserInterfaceService.Alert(null, message);
        }

        private void ShowFileIncorrectFormatDialog()
        {
            var message = AppStrings.NoteAttachmentIncorrectFormatError;
            ServiceManager.UserInterfaceService.Alert(null, message);
        }

        private void HandleFileShareException(Exception exception)
        {
            ServiceManager.Current.ExceptionService
                .SendExceptionInBackground(exception);
            ServiceManager.UserInterfaceService
                .Alert(AppStrings.ErrorTitle, AppStrings.UnhandledExceptionMessage);
        }
    }
}
