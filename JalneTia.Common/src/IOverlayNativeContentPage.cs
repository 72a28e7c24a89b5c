namespace JalneTia;

/// <summary>
/// Marks a native content page that is shown as an overlay over the screen below it.
/// </summary>
public interface IOverlayNativeContentPage
{
}
