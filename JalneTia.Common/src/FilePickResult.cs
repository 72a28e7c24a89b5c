namespace JalneTia;

/// <summary>
/// The picked file read into memory; check Status before using the other members.
/// </summary>
public class FilePickResult
{
    public FilePickStatus Status { get; set; }
    public string FileName { get; set; }
    public string FilePath { get; set; }
    public byte[] FileData { get; set; }
}
