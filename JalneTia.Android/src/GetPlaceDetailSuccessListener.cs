/*
 * Completes a pending place-detail request from a FetchPlaceResponse, converting its Place into a
 * GeoAddress through GeoAddressHelper.
 */
using System.Threading.Tasks;
using Android.Gms.Tasks;
using Android.Runtime;
using Android.Text;
using Google.Places;
using Place = Google.Places.Place;

namespace JalneTia
{
    public class GetPlaceDetailSuccessListener : Java.Lang.Object, IOnSuccessListener
    {
        private TaskCompletionSource<GeoAddress> _tcs;

        public GetPlaceDetailSuccessListener(TaskCompletionSource<GeoAddress> tcs)
        {
            _tcs = tcs;
        }
        
        public void OnSuccess(Java.Lang.Object result)
        {
            // A result of any other type returns without completing the task.
            if (!(result is FetchPlaceResponse resultResponse))
            {
                return;
            }

            // A response without a place completes the task with null, the same outcome as a
            // failure.
            if (!(resultResponse?.Place is Place place))
            {
                _tcs.SetResult(null);
                return;
            }

            var geoAddressHelper = new GeoAddressHelper();
            var geoAddress = geoAddressHelper.ToGeoAddress(place);
            _tcs.SetResult(geoAddress);

        }
    }
}
