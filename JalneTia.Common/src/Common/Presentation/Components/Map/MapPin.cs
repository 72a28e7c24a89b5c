/*
 * Extends the map pin with a bindable image, command and command parameter, and turns a marker
 * click into a command call. The constructor empties the label, sets the pin type to Place and
 * subscribes to MarkerClicked, so every instance reacts to clicks with no further setup.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Maps;
namespace JalneTia.Common.Presentation.Components.Map;

/// <summary>
/// Represents a custom map pin with an associated image, command, and command parameter.
/// Inherits from the base Pin class provided by Microsoft.Maui.Controls.Maps.
/// </summary>
public class MapPin : Pin
{
    public static readonly BindableProperty PinImageProperty = BindableProperty.Create(
        nameof(PinImage),
        typeof(ImageSource),
        typeof(MapPin));
    public ImageSource PinImage
    {
        get => (ImageSource)GetValue(PinImageProperty);
        set => SetValue(PinImageProperty, value);
    }

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
       nameof(Command),
       typeof(ICommand),
       typeof(MapPin));
    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    /// <summary>
    /// Typed as object, so any bound value, such as the MapData that MapComponent's template binds,
    /// is passed through unchanged.
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
       nameof(CommandParameter),
       typeof(object),
       typeof(MapPin));

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public MapPin()
    {
        InitializeProperties();
        InitializeMarkerClickedHandler();
    }
    private void InitializeProperties()
    {
        Label = string.Empty;
        Type = PinType.Place;
    }

    private void InitializeMarkerClickedHandler()
    {
        MarkerClicked += OnMarkerClicked;
    }

    private void OnMarkerClicked(object sender, PinClickedEventArgs e)
    {
        // A pin without a command ignores clicks, and the same CommandParameter goes to both
        // CanExecute and Execute, so a command that refuses that value is not run.
        if (Command != null && Command.CanExecute(CommandParameter))
        {
            Command.Execute(CommandParameter);
        }
    }
}
