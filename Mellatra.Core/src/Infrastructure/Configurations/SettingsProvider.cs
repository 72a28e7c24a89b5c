/*
 * Supplies the map key setting as a fixed string returned on every read.
 */
using Mellatra.Core.Infrastructure.Configurations.Interfaces;

namespace Mellatra.Core.Infrastructure.Configurations;

public class SettingsProvider : ISettingsProvider
{
    public string GoogleMapKey => "YOUR_GOOGLE_MAPS_API_KEY";
}
