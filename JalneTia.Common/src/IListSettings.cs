/*
 * Holds a list's current filter, typed by the generic argument.
 */
namespace JalneTia
{
    public interface IListSettings<TFilterType>
    {
        TFilterType Filter { get; set; }
    }
}
