namespace JalneTia
{
    /// <summary>
    /// The layout family a document theme is drawn with; 0 is the older layout, the app's own theme
    /// editor makes EnvisionApp ones.
    /// </summary>
    public enum TemplateType
    {
        EnvisionApp = 1
    }

    /// <summary>
    /// SystemOptions.NewDocumentThemeTemplateType: 0 while the company still makes documents with
    /// the older themes, New once it uses the themes the app edits.
    /// </summary>
    public enum DocumentTemplateThemeNewType
    {
        New = 1
    }
}
