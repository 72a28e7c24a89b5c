/*
 * Wraps file system work for the app: choosing a cache folder per platform, checking, creating and
 * deleting files, and reading or writing content. The read and write methods report failures to
 * the exception service and return null or a completed task instead of throwing, so callers must
 * treat null as "no data". Both writes first make sure the file exists through EnsureFileCreated.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Storage;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace Mellatra.Core.Infrastructure.Files
{
    public class FileService : IFileService
    {
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IExceptionService _exceptionService;

        public FileService(IExceptionService exceptionService, IDeviceInfoService deviceInfoService)
        {
            _exceptionService = exceptionService;
            _deviceInfoService = deviceInfoService;
        }

        public string GetCacheDirectory()
        {
            var operatingSystemName = _deviceInfoService.GetOperatingSystemName();
            // iOS and Android use the personal documents folder; any other platform uses the MAUI
            // cache directory. The chosen folder is created if it is missing.
            var cacheDirectory = operatingSystemName switch
            {
                OperatingSystems.iOS => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                OperatingSystems.Android => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                _ => FileSystem.CacheDirectory
            };

            if (!Directory.Exists(cacheDirectory))
            {
                Directory.CreateDirectory(cacheDirectory);
            }

            return cacheDirectory;
        }

        public bool IsExists(string path) => File.Exists(path);

        public void EnsureFileCreated(string path)
        {
            if (File.Exists(path))
            {
                return;
            }

            // File.Create returns an open stream; disposing it at once releases the handle so
            // later writes can open the file.
            using (File.Create(path))
            {
            }
        }

        /// <summary>
        /// A missing file is ignored, so deleting the same path twice does not throw.
        /// </summary>
        public void DeleteFile(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            
            File.Delete(path);
        }

        /// <summary>
        /// Returns null for a blank path, a missing file or any failure, cancellation included;
        /// failures are reported, not thrown.
        /// </summary>
        public async Task<byte[]> ReadBytesAsync(string path, CancellationToken cancellationToken)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path) || !IsExists(path))
                {
                    return null;
                }

                return await File.ReadAllBytesAsync(path, cancellationToken);
            }
            catch (Exception exception)
            {
                _exceptionService.SendExceptionInBackground(exception);
                return null;
            }
        }

        public Task WriteAllTextAsync(string path, string content, CancellationToken cancellationToken)
        {
            // The write task is returned without await, so the catch only sees failures raised
            // before it is handed back, such as from EnsureFileCreated. Errors during the write
            // itself surface through the returned task.
            try
            {
                EnsureFileCreated(path);
                return File.WriteAllTextAsync(path, content, cancellationToken);
            }
            catch (Exception exception)
            {
                _exceptionService.SendExceptionInBackground(exception);
                return Task.CompletedTask;
            }
        }

        public Task AppendAllTextAsync(string path, string content, CancellationToken cancellationToken)
        {
            try
            {
                EnsureFileCreated(path);
                // Writing a one-element line array appends the content plus a line terminator, so
                // appending "a" and then "b" leaves them on separate lines.
                return File.AppendAllLinesAsync(path, new[] { content }, cancellationToken);
            }
            catch (Exception exception)
            {
                _exceptionService.SendExceptionInBackground(exception);
                return Task.CompletedTask;
            }
        }
    }
}
