/*
 * Lets a view expose a validation message as a settable string property.
 */
namespace JalneTia
{
    public interface IValidateView
    {
        string ValidationText { get; set; }
    }
}
