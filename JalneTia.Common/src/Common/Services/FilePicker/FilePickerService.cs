/*
 * Lets the user pick a photo or one or more files through the MAUI pickers. A photo is read fully
 * into memory and returned with a status, which is flagged when the data exceeds the app's
 * attachment size limit. Picked files are instead copied into the temporary folder and returned as
 * paths. When a copy fails, the error is reported in the background and the picker's own path is
 * returned.
 */
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Mellatra.Core;
using Mellatra.Core.Infrastructure.Files.Interfaces;

namespace JalneTia.Common.Services.FilePicker;

public class FilePickerService : IFilePickerService
{
    private readonly ISystemDirectoryService _systemDirectoryService;
    private readonly IExceptionService _exceptionService;
    public FilePickerService(ISystemDirectoryService systemDirectoryService, IExceptionService exceptionService)
    {
        _systemDirectoryService = systemDirectoryService;
        _exceptionService = exceptionService;
    }

    public async Task<FilePickResult> PickPhoto(string pickerTitle = "")
    {
        var results = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = pickerTitle });
        var fileResult = await ProcessPickerResult(results);

        // A cancelled or failed pick leaves FileData null, so this comparison is false and the
        // earlier status is kept.
        if (fileResult.FileData?.Length > AppSettings.MaximumAttachmentSize)
        {
            fileResult.Status = FilePickStatus.MaxSizeExceeded;
        }

        return fileResult;
    }

    public async Task<string> PickFile(FilePickParams parameters)
    {
        var fileResult = await Microsoft.Maui.Storage.FilePicker.Default.PickAsync(CreatePickOptions(parameters.Title));

        if (fileResult == null)
        {
            return null;
        }

        return await MoveFileToCacheFolderAsync(fileResult);
    }

    public async Task<string[]> PickFiles(FilePickParams parameters)
    {
        // A cancelled multi-pick yields an empty array rather than null.
        var fileResults = await Microsoft.Maui.Storage.FilePicker.Default.PickMultipleAsync(CreatePickOptions(parameters.Title) ) ?? Array.Empty<FileResult>();

        var filePaths = new List<string>();

        foreach (var fileResult in fileResults)
        {
            // Paths keep the picker's order, and a failed copy contributes the original path in
            // its place.
            var moveFilePath = await MoveFileToCacheFolderAsync(fileResult);
            filePaths.Add(moveFilePath);
        }

        return filePaths.ToArray();
    }

    private PickOptions CreatePickOptions(string title = null)
    {
        return new PickOptions
        {
            PickerTitle = title ?? string.Empty
        };
    }

    private async Task<string> MoveFileToCacheFolderAsync(FileResult pickerResult)
    {
        try
        {
            // The picked file name is used as is, so File.Create overwrites any file of the same
            // name already in the temporary folder.
            var tempFilePath = Path.Combine(_systemDirectoryService.GetFileTemporaryFolder(), pickerResult.FileName);

            await using var stream = await pickerResult.OpenReadAsync();
            await using var newStream = File.Create(tempFilePath);
            await stream.CopyToAsync(newStream);
            return tempFilePath;
        }
        catch (Exception e)
        {
            _exceptionService.SendExceptionInBackground(e);
            // Returns the picker's own path instead of the copy.
            return pickerResult.FullPath;
        }
    }

    private async Task<FilePickResult> ProcessPickerResult(FileResult pickerResult)
    {
        var result = new FilePickResult();

        if (pickerResult != null)
        {
            result.FileName = pickerResult.FileName;
            result.FilePath = pickerResult.FullPath;
            try
            {
                using var memory = new MemoryStream();
                var stream = await pickerResult.OpenReadAsync();
                await stream.CopyToAsync(memory);
                result.FileData = memory.ToArray();
                result.Status = FilePickStatus.Ok;
            }
            catch (Exception e)
            {
                result.Status = FilePickStatus.Error;
                ServiceManager.Current.ExceptionService.SendExceptionInBackground(e);
            }
        }
        else
        {
            // A null picker result is treated as the user cancelling the pick.
            result.Status = FilePickStatus.Cancelled;
        }

        return result;
    }
}
