/*
 * Shape of a form field view: binding context, title, update flag, field id, a FormStateManager
 * and MAUI layout options, all settable.
 */
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public interface IFormEntryElementView
    {
        object BindingContext { get; set; }

        string TitleText { get; set; }
        bool CanUpdate { get; set; }

        string FieldId { get; set; }

        FormStateManager FormStateManager { get; set; }
        LayoutOptions HorizontalOptions { get; set; }
        LayoutOptions VerticalOptions { get; set; }
    }   
}
