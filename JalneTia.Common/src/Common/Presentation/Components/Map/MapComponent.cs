/*
 * Shows a map whose pins are generated from bound items. A data template turns each item into a
 * MapPin: the item's Position sets the pin location, the whole item chooses the pin image, and its
 * MapData becomes the tap parameter. The pin image comes from IMapPinService according to the kind
 * of MapData, and a tap on any pin runs this component's PinTapCommand.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Maps;
using CommunityToolkit.Maui.Markup;
using JalneTia.Common.Application.Map.Interfaces;
namespace JalneTia.Common.Presentation.Components.Map;

public class MapComponent : Microsoft.Maui.Controls.Maps.Map
{
    public static readonly BindableProperty PinTapCommandProperty = BindableProperty.Create(
    "PinTapCommand",
    typeof(ICommand),
    typeof(MapPin),
    null);

    private readonly IMapPinService _mapPinService;

    public ICommand PinTapCommand
    {
        get => (ICommand)GetValue(PinTapCommandProperty);
        set => SetValue(PinTapCommandProperty, value);
    }
    public MapComponent(Microsoft.Maui.Maps.MapSpan initialLocation) : base(initialLocation)
    {
        _mapPinService = AppContext.GetService<IMapPinService>();
        // The service's pin images are cleared once per component, before the template below
        // builds any pin.
        _mapPinService.ClearMapPinImages();
        IsShowingUser = true;

        ItemTemplate = CreatePinDataTemplate();
    }

    private DataTemplate CreatePinDataTemplate()
    {
        // Each pin binds its Command to PinTapCommand with this component as the source, so a
        // command assigned or replaced later still reaches pins that already exist.
        return new DataTemplate(() =>
                   new MapPin()
                       .Bind(MapPin.LocationProperty, "Position", convert: (Mellatra.Core.Application.GeoLocation.Models.Coordinates coordinates) => new Microsoft.Maui.Devices.Sensors.Location(coordinates.Latitude, coordinates.Longitude))
                       .Bind(MapPin.PinImageProperty, ".", convert: (Mellatra.Core.Application.Map.Models.MapPinData pinData) => GetPinImage(pinData))
                       .Bind(MapPin.CommandParameterProperty, "MapData")
                          .Bind(MapPin.CommandProperty, "PinTapCommand", source: this));
    }

    private ImageSource GetPinImage(Mellatra.Core.Application.Map.Models.MapPinData pinData)
    {
        if (pinData == null)
            return null;

        // Job pins also pass the job status colour to the service, and any other MapData type,
        // such as a plain object, yields a null path and so no image.
        string imagePath = pinData.MapData switch
        {
            Mellatra.Core.Application.Map.Models.JobMapData jobData => _mapPinService.GetPinImagePath(
                Mellatra.Core.Application.Map.Enumerations.MapPinType.Job,
                jobData.Status.Color),
            Mellatra.Core.Application.Map.Models.StaffMemberMapData _ => _mapPinService.GetPinImagePath(
                Mellatra.Core.Application.Map.Enumerations.MapPinType.StaffMember),
            Mellatra.Core.Application.Map.Models.AddressMapData _ => _mapPinService.GetPinImagePath(
                Mellatra.Core.Application.Map.Enumerations.MapPinType.Address),
            _ => null
        };
        return !string.IsNullOrEmpty(imagePath) ? ImageSource.FromFile(imagePath) : null;
    }
}
