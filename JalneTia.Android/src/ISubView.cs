/*
 * Contract for a view that exposes a settable IView container property.
 */
using Microsoft.Maui.Controls;

namespace JalneTia;

public interface ISubView
{
    public IView MasterDetailContainer { get; set; }
}
