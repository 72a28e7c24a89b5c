/*
 * Settable flag saying whether an element should resize.
 */
namespace JalneTia
{
    public interface IResizableElement
    {
        bool ShouldResize { get; set; }
    }
}
