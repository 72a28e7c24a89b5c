namespace JalneTia;

/// <summary>
/// A file sent to the app from outside, to be attached once the user is logged in. ErrorString,
/// when set, is shown instead of attaching the file.
/// </summary>
public class OpenFileNotification
{
    public string FileName { get; private set; }
    public byte[] Bytes { get; private set; }
    public string ErrorString { get; set; }

    public OpenFileNotification(string fileName, byte[] bytes)
    {
        FileName = fileName;
        Bytes = bytes;
    }
}
