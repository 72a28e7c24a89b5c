namespace JalneTia;

/// <summary>
/// Glyphs of the Font Awesome thin font (FontImageSourceType.FontAwesomeThin) that the app draws.
/// </summary>
public static class FontAwesomeThin
{
    public const string Folder = "\uf07b";
    public const string File = "\uf15b";
}
