using Microsoft.Maui.Storage;

namespace JalneTia;

/// <summary>
/// Options for picking files: the picker's title and the file types offered (null offers all).
/// </summary>
public class FilePickParams
{
    public string Title { get; set; }
    public FilePickerFileType FileTypes { get; set; }
}
