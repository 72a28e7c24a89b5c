/*
 * Switch cell used as a form element, with the element interface's binding context and layout
 * options forwarded to the cell's own properties.
 */
using Microsoft.Maui.Controls;

namespace JalneTia.Common.Views.Forms.Elements;

public class FormSwitchElementView : ListSwitchCell, IFormEntryElementView
{
    object IFormEntryElementView.BindingContext
    {
        get => base.BindingContext;
        set => base.BindingContext = value;
    }

    LayoutOptions IFormEntryElementView.HorizontalOptions
    {
        get => base.HorizontalOptions;
        set => base.HorizontalOptions = value;
    }

    LayoutOptions IFormEntryElementView.VerticalOptions
    {
        get => base.VerticalOptions;
        set => base.VerticalOptions = value;
    }

    public string FieldId { get; set; }
        
    public FormStateManager FormStateManager { get; set; }

    /// <summary>
    /// Reading or writing CanUpdate reads or sets IsCellEnabled.
    /// </summary>
    public bool CanUpdate
    {
        get => IsCellEnabled;
        set => IsCellEnabled = value;
    }
    
    public FormSwitchElementView()
    {
        // Turns HighlightDisabledView off for every instance.
        HighlightDisabledView = false;
    }
}
