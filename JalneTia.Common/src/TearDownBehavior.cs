namespace JalneTia;

/// <summary>
/// Attached setting for pages: with Cascade on, once the page is unloaded the platform handlers of
/// the page and of every view inside it are disconnected, so their native views go with the page.
/// </summary>
public static class TearDownBehavior
{
    public static readonly BindableProperty CascadeProperty = BindableProperty.CreateAttached("Cascade", typeof(bool), typeof(TearDownBehavior), false, propertyChanged: OnCascadeChanged);

    public static bool GetCascade(BindableObject view) => (bool)view.GetValue(CascadeProperty);

    public static void SetCascade(BindableObject view, bool value) => view.SetValue(CascadeProperty, value);

    private static void OnCascadeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not VisualElement element)
            return;

        element.Unloaded -= OnUnloaded;
        if ((bool)newValue)
            element.Unloaded += OnUnloaded;
    }

    private static void OnUnloaded(object sender, EventArgs e)
    {
        ((Microsoft.Maui.IView)sender).DisconnectHandlers();
    }
}
