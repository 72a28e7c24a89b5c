using System.Net.Http;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    /// <summary>
    /// Local paths of attachment files, their download from the server and their opening in the
    /// document viewer.
    /// </summary>
    public static class AttachmentHelper
    {
        /// <summary>
        /// The file of the attachment: new (not yet uploaded) attachments go to the temporary files
        /// folder, downloaded ones to the attachment cache, each in a folder named by its id.
        /// </summary>
        public static string GetDirectoryPath(AttachmentEntity attachment, bool isTemporary = false)
        {
            var fileConfiguration = AppContext.GetService<IFileConfiguration>();
            var root = isTemporary ? fileConfiguration.FileTemporaryFolderPath : Path.Combine(fileConfiguration.TempFolderPath, "Attachments");
            var directory = Path.Combine(root, attachment.Id ?? Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);

            return Path.Combine(directory, string.IsNullOrEmpty(attachment.Name) ? attachment.Id : Path.GetFileName(attachment.Name));
        }

        public static void CreateFile(string filePath, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllBytes(filePath, data);
        }

        /// <summary>
        /// Downloads the attachment's file in the given size to filePath; a file already there is
        /// taken as the cached copy.
        /// </summary>
        public static async Task<bool> DownloadAttachmentPreview(string attachmentId, string filePath, DownloadSize downloadSize = DownloadSize.Preview, Action<float> updateProgress = null)
        {
            if (File.Exists(filePath))
            {
                return true;
            }

            var request = new DownloadNetworkRequest
            {
                ControllerName = "Attachment",
                OperationName = "DownloadAttachment",
                RequestMethod = HttpMethod.Get,
                Parameters = new { id = attachmentId, downloadSize },
                Timeout = AppSettings.ServerTimeout,
                ProgressCallback = updateProgress
            };

            return await JalneTiaServiceClient.DownloadFile(request, filePath, false);
        }

        public static Task<bool> DownloadFile(string uri, string filePath, Action<float> updateProgress = null)
        {
            return Download(uri, HttpMethod.Get, null, filePath, updateProgress);
        }

        /// <summary>
        /// Posts the payload to the uri and saves the answer at filePath. With cacheWhileDisconnected
        /// a copy saved earlier stands in when the download fails; without it the old copy is
        /// removed first.
        /// </summary>
        public static async Task<bool> DownloadFileWithPayload<T>(string uri, string filePath, T payload, Action<float> updateProgress = null, bool cacheWhileDisconnected = true)
        {
            if (!cacheWhileDisconnected && File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            var downloaded = await Download(uri, HttpMethod.Post, payload, filePath, updateProgress);

            return downloaded || (cacheWhileDisconnected && File.Exists(filePath));
        }

        /// <summary>
        /// Writes the attachment's data (or downloads its file) and, when presentViewer is set, shows
        /// it in the document viewer. Returns the local path, or null when there is no file.
        /// </summary>
        public static async Task<string> ViewAttachment(AttachmentEntity attachment, bool presentViewer = true, Action<float> updateProgress = null)
        {
            var filePath = GetDirectoryPath(attachment);

            if (attachment.Data != null)
            {
                CreateFile(filePath, attachment.Data);
            }
            else if (!await DownloadAttachmentPreview(attachment.Id, filePath, attachment.DownloadSize, updateProgress))
            {
                return null;
            }

            if (presentViewer)
            {
                ServiceManager.DocumentViewerService.PresentDocumentViewerPreview(filePath, true);
            }

            return filePath;
        }

        public static async Task<string> ViewAttachment(IAttachmentEntity attachment)
        {
            // An attachment not yet uploaded is opened from its temporary file.
            if (!string.IsNullOrEmpty(attachment.TemporaryPath) && File.Exists(attachment.TemporaryPath))
            {
                ServiceManager.DocumentViewerService.PresentDocumentViewerPreview(attachment.TemporaryPath, true);
                return attachment.TemporaryPath;
            }

            return await ViewAttachment(new AttachmentEntity
            {
                Id = attachment.Id.ToString(),
                Name = attachment.FileName,
                Data = attachment.Data ?? (string.IsNullOrEmpty(attachment.DataBase64String) ? null : Convert.FromBase64String(attachment.DataBase64String)),
                DownloadableAttachmentType = attachment.DownloadableAttachmentType
            });
        }

        private static Task<bool> Download(string uri, HttpMethod method, object payload, string filePath, Action<float> updateProgress)
        {
            var request = new DownloadNetworkRequest
            {
                Uri = new Uri(uri),
                RequestMethod = method,
                Parameters = payload,
                Timeout = AppSettings.ServerTimeout,
                ProgressCallback = updateProgress
            };

            return JalneTiaServiceClient.DownloadFile(request, filePath, false);
        }
    }
}
