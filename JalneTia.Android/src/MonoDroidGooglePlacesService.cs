/*
 * Implements IGooglePlacesService on Android with the Google Places SDK and turns its
 * listener-based calls into awaitable tasks. Each call gets a client from GetPlacesClient, which
 * initializes the Places API once per process and then creates a new client. Address search is
 * limited to the startup data's country. When a place lookup's detail result is null, it falls
 * back to a placeholder address marked for later retrieval.
 */
using System.Collections.Generic;
using Android.Gms.Tasks;
using System.Threading.Tasks;
using System.Linq;
using Android.Content;
using System;


namespace JalneTia
{
    public class MonoDroidGooglePlacesService : IGooglePlacesService
    {
        MainActivity _mainActivity;

        public MonoDroidGooglePlacesService( MainActivity mainActivity)
        {
            this._mainActivity = mainActivity;
        }
        Google.Places.IPlacesClient GetPlacesClient()
        {
            // Initialization is process-wide, so later calls skip it and only create a client.
            if (!Google.Places.PlacesApi.IsInitialized)
            {
                Google.Places.PlacesApi.Initialize(_mainActivity, "YOUR_GOOGLE_PLACES_API_KEY");
            }

            return Google.Places.PlacesApi.CreateClient(_mainActivity);
        }

        public async Task<List<string>> GetPlacesPredictionList(string text)
        {
            // Keeps only the formatted address of each search result, in the same order.
            return (await SearchForAddressAsync(text)).Select(g => g.FormattedAddress).ToList(); ;
        }

        public async Task<List<GeoAddress>> SearchForAddressAsync(string text)
        {
            // The success and failure listeners complete this source, and the await returns or
            // throws whatever they put into it.
            TaskCompletionSource<List<GeoAddress>> taskCompletionSource = new TaskCompletionSource<List<GeoAddress>>();

            var request = Google.Places.FindAutocompletePredictionsRequest.InvokeBuilder()
                .SetCountry(AppContext.Current.StartUpDataHelper.StartupData.Country.Code)
                .SetQuery(text).Build();

            this.GetPlacesClient().FindAutocompletePredictions(request)
                .AddOnSuccessListener(new AutoCompleteSuccessListener(taskCompletionSource))
                .AddOnFailureListener(new AutoCompleteFailureListener(taskCompletionSource));

            return await taskCompletionSource.Task;
        }

        public async Task<GeoAddress> GetPlace(string placeId, string formattedAddress)
        {
            TaskCompletionSource<GeoAddress> taskCompletionSource = new TaskCompletionSource<GeoAddress>();

            // Only these four fields are fetched; no other Place fields are requested.
            List<Google.Places.Place.Field> placeFields = new List<Google.Places.Place.Field>
            {
                Google.Places.Place.Field.Address,
                Google.Places.Place.Field.AddressComponents,
                Google.Places.Place.Field.LatLng,
                Google.Places.Place.Field.Types
            };

            var request = Google.Places.FetchPlaceRequest.InvokeBuilder(placeId, placeFields).Build();

            this.GetPlacesClient().FetchPlace(request)
                .AddOnSuccessListener(new GetPlaceDetailSuccessListener(taskCompletionSource))
                .AddOnFailureListener(new GetPlaceDetailFailureListener(taskCompletionSource));

            var result = await taskCompletionSource.Task;

            // A null result yields a GeoAddress that carries just the place id, with
            // ShouldRetrievePlaceInfo set to true.
            if (result == null)
            {
                result = new GeoAddress();
                result.PlaceId = placeId;
                result.ShouldRetrievePlaceInfo = true;
            }

            // The caller's formatted address overwrites whatever the fetched result held, in both
            // the found and the placeholder case.
            result.FormattedAddress = formattedAddress;

            return result;
        }
    }
}
