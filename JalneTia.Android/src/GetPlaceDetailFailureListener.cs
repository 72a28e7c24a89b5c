/*
 * Completes a pending place-detail request with null when the Play Services task fails, so callers
 * get a missing address instead of an exception.
 */
using System.Threading.Tasks;
using Android.Gms.Tasks;
using Android.Runtime;
using Android.Text;

namespace JalneTia
{
    public class GetPlaceDetailFailureListener : Java.Lang.Object, IOnFailureListener
    {
        private TaskCompletionSource<GeoAddress> _tcs;
        
        public GetPlaceDetailFailureListener(TaskCompletionSource<GeoAddress> tcs)
        {
            _tcs = tcs;
        }
        public void OnFailure(Java.Lang.Exception e)
        {
            _tcs.SetResult(null);
        }
    }
}
