/*
 * Single-method contract for releasing bindings; IView extends it alongside IBind.
 */
namespace JalneTia
{
    public interface IUnbind
    {
        void Unbind();
    }
}
