/*
 * Turns a Places autocomplete response into GeoAddress suggestions and completes the pending task
 * with them. Each suggestion carries only the full text and the place id, and is marked
 * ShouldRetrievePlaceInfo.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Tasks;
using Android.Runtime;
using Android.Text;
using Google.Places;
using Xamarin.Essentials;
using Exception = Java.Lang.Exception;

namespace JalneTia
{
    public class AutoCompleteSuccessListener : Java.Lang.Object, IOnSuccessListener
    {
        private TaskCompletionSource<List<GeoAddress>> _tcs;
        
        public AutoCompleteSuccessListener(TaskCompletionSource<List<GeoAddress>> tcs)
        {
            _tcs = tcs;
        }
        public void OnSuccess(Java.Lang.Object result)
        {
            // A result of any other type leaves the task uncompleted.
            if (!(result is FindAutocompletePredictionsResponse response))
            {
                return;
            }
            var predictions = response.AutocompletePredictions;
            var geoAddresses = new List<GeoAddress>();
            foreach (var prediction in predictions)
            {
                // Passing null to GetFullText asks for the plain text with no highlight style
                // applied.
                geoAddresses.Add(new GeoAddress
                {
                    FormattedAddress = prediction.GetFullText(null).ToString(),
                    PlaceId =  prediction.PlaceId,
                    ShouldRetrievePlaceInfo = true
                });
            }
            _tcs.SetResult(geoAddresses);
        }
    }
}
