/*
 * Holds a file's name and size in bytes as read from its URI.
 */
namespace JalneTia;

public class FileDetails
{
    public string Name { get; set; }

    public long Size { get; set; }
}
