/*
 * Gets device Coordinates, either the last known location or the current one.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Infrastructure.GeoLocation;
public interface IGeoLocationClient
{
    Task<Coordinates> GetLastKnownLocationAsync();

    Task<Coordinates> GetLocationAsync();
}
