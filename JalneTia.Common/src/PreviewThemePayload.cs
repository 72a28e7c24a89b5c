namespace JalneTia
{
    /// <summary>
    /// The body of a document preview request: which theme is being edited and its unsaved
    /// settings, so the server draws the preview with them.
    /// </summary>
    public class PreviewThemePayload<TId, TThemeParameters>
    {
        public PreviewThemePayload(TId documentFormatId, TThemeParameters themeParameters)
        {
            DocumentFormatId = documentFormatId;
            ThemeParameters = themeParameters;
        }

        public TId DocumentFormatId { get; }

        public TThemeParameters ThemeParameters { get; }
    }
}
