/*
 * Combines disposal, binding and unbinding with access to the view model and the disposed state.
 */
namespace JalneTia
{
    public interface IView
        : System.IDisposable,
          IBind,
          IUnbind
    {
        ViewModel ViewModel { get; }

        bool IsDisposed { get; }
    }
}
