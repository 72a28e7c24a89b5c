using Android.Content;

namespace JalneTia;

/// <summary>
/// Where on the device a picked file lives, for the processing services that read from a path.
/// </summary>
public static class FileSystemHelper
{
    /// <summary>
    /// A file URI gives its own path; a content URI gives the path its provider keeps in the
    /// _data column, or null when the provider has none.
    /// </summary>
    public static string ResolvePhysicalPath(Android.Net.Uri fileUri, Context context)
    {
        if (fileUri == null)
            return null;

        if (fileUri.Scheme != "content")
            return fileUri.Path;

        var cursor = context?.ContentResolver?.Query(fileUri, new[] { Android.Provider.MediaStore.MediaColumns.Data }, null, null, null);
        if (cursor == null)
            return null;

        try
        {
            var dataIndex = cursor.GetColumnIndex(Android.Provider.MediaStore.MediaColumns.Data);
            return dataIndex >= 0 && cursor.MoveToFirst() ? cursor.GetString(dataIndex) : null;
        }
        finally
        {
            cursor.Close();
        }
    }
}
