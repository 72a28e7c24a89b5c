/*
 * Place lookup with a start and stop lifetime: text predictions, address search, and resolving a
 * place id plus formatted address to a GeoAddress.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
	public interface IGooglePlacesService
	{
		void Start();
		void Stop();
		Task<List<string>> GetPlacesPredictionListAsync(string text);
		Task<List<GeoAddress>> SearchForAddressAsync(string text);
		Task<GeoAddress> GetPlaceAsync(string placeId, string formattedAddress);
	}
}
