/*
 * Browses the log folder under the cache directory one level at a time. NavigateToFolder lists the
 * folders and files of a path, replaces DirectoryItems with that listing, and then sets
 * CurrentDirectory.
 */
using JalneTia.Common.Models.Loggers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace JalneTia;

public class LogsDirectoryViewModel : ViewModel
{
    private readonly IFileService _fileService;
    
    private string _currentDirectory;
    public string CurrentDirectory
    {
        get => _currentDirectory;
        set => SetProperty(ref _currentDirectory, value);
    }

    private FastObservableCollection<LogDirectoryItem> _directoryItems;
    public FastObservableCollection<LogDirectoryItem> DirectoryItems =>
        _directoryItems ??= new FastObservableCollection<LogDirectoryItem>();

    public LogsDirectoryViewModel(IFileService fileService)
    {
        _fileService = fileService;
    }

    private string GetLogsBasePath()
    {
        return Path.Combine(_fileService.GetCacheDirectory(), "logs");
    }
    
    private List<LogDirectoryItem> GetAllLogDirectoryItems(string currentPath)
    {
        // A missing directory is created, so the first visit to the logs root gives an empty list
        // rather than a not-found exception.
        if (!Directory.Exists(currentPath))
        {
            Directory.CreateDirectory(currentPath);
        }
        
        var directoryInfo = new DirectoryInfo(currentPath);

        var directoryItems = new List<LogDirectoryItem>();
        directoryItems.AddRange(directoryInfo.GetDirectories().Select(directory => new LogDirectoryItem()
        {
            ItemType = LogDirectoryItemType.Folder,
            DisplayName = directory.Name,
            Path = directory.FullName,
            CreatedOn = directory.CreationTime
        }));
        directoryItems.AddRange(directoryInfo.GetFiles().Select(file => new LogDirectoryItem()
        {
            ItemType = LogDirectoryItemType.File,
            DisplayName = file.Name,
            Path = file.FullName,
            CreatedOn = file.CreationTime
        }));

        // Folders and files are not grouped; all are sorted together by name, descending. For
        // example, a file "b.txt" and a folder "a" are listed as b.txt, then a.
        return directoryItems.OrderByDescending(item => item.DisplayName).ToList();
    }

    public void NavigateToFolder(string path = null)
    {
        // A null path means the logs root.
        path ??= GetLogsBasePath();
        var items = GetAllLogDirectoryItems(path);
        DirectoryItems.Fill(items);
        CurrentDirectory = path;
    }
}
