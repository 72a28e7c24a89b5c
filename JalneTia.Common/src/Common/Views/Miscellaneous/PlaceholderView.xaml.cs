/*
 * Placeholder page that shows a bindable label and holds a PlaceholderViewModel. BaseFlyoutPage
 * clears its selection when a view with that view model is on top of the detail stack. Dispose
 * only marks the page as disposed, and Bind and Unbind do nothing.
 */
using Microsoft.Maui.Controls;
#nullable enable

namespace JalneTia.Common.Views.Miscellaneous;

public partial class PlaceholderView : ContentPage, IView
{
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(
        "Label",
        typeof(string),
        typeof(PlaceholderView),
        null);

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public PlaceholderView()
    {
        InitializeComponent();

        // Bindings in the XAML resolve against this page, so a binding with the path Label reads
        // the property above.
        BindingContext = this;

        ViewModel = new PlaceholderViewModel();

        NavigationPage.SetHasNavigationBar(this, false);
    }

    public ViewModel?   ViewModel { get; }

    public bool IsDisposed { get; private set; }

    /// <summary>Releases all resources used by this <see cref="T:Microsoft.Maui.Controls.ContentPage" />.</summary>
    public void Dispose()
    {
        if (IsDisposed)
        {
            return;
        }

        IsDisposed = true;
    }

    public void Bind(object item)
    {
    }

    public void Unbind()
    {
    }
}
