namespace JalneTia;

/// <summary>
/// When downloading an attachment for display locally, lets you control resolution and file size.
/// </summary>
public enum DownloadSize
{
    /// <summary>
    /// A small thumbnail
    /// </summary>
    Thumbnail,

    /// <summary>
    /// A resized preview of the attachment
    /// </summary>
    Preview,

    /// <summary>
    /// An attachment without resizing
    /// </summary>
    Full
}
