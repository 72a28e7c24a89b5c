/*
 * Picks a photo, or one or more file paths using FilePickParams.
 */
namespace JalneTia.Common.Services.FilePicker;

public interface IFilePickerService
{
	Task<FilePickResult> PickPhoto(string pickerTitle = "");

	Task<string> PickFile(FilePickParams parameters);

	Task<string[]> PickFiles(FilePickParams parameters);
}
