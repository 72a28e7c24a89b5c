/*
 * Supplies the app's temporary folder locations and the list of blacklisted file extensions. The
 * camera and file folders are subfolders of the system temp path. Only the temp root is created
 * here; the subfolders are left for callers to create.
 */
using System.IO;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace Mellatra.Core.Infrastructure.Files
{
    public class FileConfiguration : IFileConfiguration
    {
        public string TempFolderPath
        {
            get
            {
                // Runs on every access, so a temp folder that has been removed is created again.
                var tempFolder = System.IO.Path.GetTempPath();
                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }

                return tempFolder;
            }
        }

        public string CameraPhotoTemporaryFolderPath => System.IO.Path.Combine(TempFolderPath, "Camera");

        public string FileTemporaryFolderPath => System.IO.Path.Combine(TempFolderPath, "Files");

        /// <summary>
        /// Builds a new array on each access, so a caller changing it does not affect later reads.
        /// </summary>
        public string[] BlacklistedFileExtensions =>
            new[]
            {
                ".html", ".exe", ".dll", ".mp3", ".bat", ".js"
            };
    }
}
