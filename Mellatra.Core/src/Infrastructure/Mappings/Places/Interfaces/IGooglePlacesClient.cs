/*
 * Address lookup client that generates a session token, runs an autocomplete search returning a
 * list of results, and runs a detail request returning a PlaceGeoAddress.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using JalneTia.Common.Infrastructure.Mappings.Places.Models;

using Mellatra.Core.Infrastructure.Mappings.Places.Requests;

namespace Mellatra.Core.Infrastructure.Mappings.Places.Interfaces;

public interface IGooglePlacesClient
{
    string GenerateSessionToken();

    Task<List<AutoCompleteAddressResult>> SearchForAddressAsync(SearchForAddressRequest request);

    Task<PlaceGeoAddress> GetAddressDetailRequestAsync(GetAddressDetailRequest request);
}
