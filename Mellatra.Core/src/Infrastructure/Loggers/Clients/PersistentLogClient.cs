/*
 * Appends log events to text files under a logs folder in the platform cache directory, with one
 * subfolder per directory path chosen by the caller. LogAsync builds the path, creates the folder
 * and appends through the file service, so write failures are reported there instead of being
 * thrown here. Clear deletes the log files in the subfolders but keeps the folders.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using Mellatra.Core.Infrastructure.Loggers.Interfaces;

namespace Mellatra.Core.Infrastructure.Loggers.Clients
{
    public class PersistentLogClient : IPersistentLogClient
    {
        private const string RootLogFolderName = "logs";
        private const string LogFileName = "log.txt";
        private readonly IFileService _fileService;

        public PersistentLogClient(IFileService fileService)
        {
            _fileService = fileService;
        }

        private void EnsureDirectoryExists(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                return;
            }

            Directory.CreateDirectory(directoryPath);
        }

        public async Task LogAsync(string directoryPath, string fileName, string logEvent)
        {
            // An empty file name falls back to log.txt; e.g. directoryPath "sync" with no name
            // gives <cache>/logs/sync/log.txt.
            var actualFileName = string.IsNullOrEmpty(fileName) ? LogFileName : fileName;
            var cacheDirectory = _fileService.GetCacheDirectory();
            var logDir = Path.Combine(cacheDirectory, RootLogFolderName, directoryPath);
            EnsureDirectoryExists(logDir);
            var logPath = Path.Combine(logDir, actualFileName);
            // The file service appends each event as a line, so every event ends up on a line of
            // its own.
            await _fileService.AppendAllTextAsync(logPath, logEvent, CancellationToken.None);
        }

        public void Clear()
        {
            var cacheDirectory = _fileService.GetCacheDirectory();
            var logDir = new DirectoryInfo(Path.Combine(cacheDirectory, RootLogFolderName));
            if (!logDir.Exists)
            {
                return;
            }

            // Only files directly inside each first-level subfolder are deleted. Files in logs
            // itself, e.g. from an empty directoryPath, and files in deeper folders are kept.
            foreach (var dir in logDir.GetDirectories())
            {
                var logFiles = dir.GetFiles();
                foreach (var file in logFiles)
                {
                    file.Delete();
                }
            }
        }
    }
}
