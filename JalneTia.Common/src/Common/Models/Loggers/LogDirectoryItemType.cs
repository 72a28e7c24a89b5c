/*
 * Tells folder entries from file entries; Folder is 0 and File is 1.
 */
namespace JalneTia.Common.Models.Loggers;

public enum LogDirectoryItemType
{
	Folder,
	File
}
