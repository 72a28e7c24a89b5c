/*
 * Exposes a page's NativeView as an IView.
 */
namespace JalneTia
{
    public interface INativeContentPage
    {
        IView NativeView { get; }
    }
}
