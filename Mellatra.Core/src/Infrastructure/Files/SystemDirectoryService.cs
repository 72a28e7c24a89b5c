/*
 * Hands out the camera-photo and file temporary folders named by the file configuration, creating
 * each one on request, and deletes both on cleanup. ClearTemporaryDirectories removes the folders
 * themselves, so the next Get call recreates them empty.
 */
using System.IO;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace Mellatra.Core.Infrastructure.Files
{
    public class SystemDirectoryService : ISystemDirectoryService
    {
        private readonly IFileConfiguration _fileConfiguration;

        public SystemDirectoryService(IFileConfiguration fileConfiguration)
        {
            _fileConfiguration = fileConfiguration;
        }

        public string GetCameraPhotoTemporaryFolder()
        {
            var path = _fileConfiguration.CameraPhotoTemporaryFolderPath;

            return PreparePath(path);
        }

        public string GetFileTemporaryFolder()
        {
            var path = _fileConfiguration.FileTemporaryFolderPath;

            return PreparePath(path);
        }

        public void ClearTemporaryDirectories()
        {
            ClearDirectory(_fileConfiguration.CameraPhotoTemporaryFolderPath);
            ClearDirectory(_fileConfiguration.FileTemporaryFolderPath);
        }

        /// <summary>
        /// Creates the folder if it is missing; CreateDirectory also creates any parent folders
        /// that are absent.
        /// </summary>
        private string PreparePath(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        private void ClearDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                // The recursive delete removes the folder together with all the files and
                // subfolders inside it.
                Directory.Delete(path, true);
            }
        }
    }
}
