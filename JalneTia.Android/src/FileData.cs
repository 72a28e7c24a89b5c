/*
 * Holds an attachment's file name and its full contents as bytes.
 */
namespace JalneTia;

public class FileData
{
    public string Name { get; set; }

    public byte[] Data { get; set; }
}
