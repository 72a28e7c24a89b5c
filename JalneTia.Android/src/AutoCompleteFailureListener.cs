/*
 * Completes a pending address-suggestion task with an empty list when the Play Services task
 * fails, so the awaiting code sees no results rather than an exception.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Tasks;

namespace JalneTia
{
    public class AutoCompleteFailureListener : Java.Lang.Object, IOnFailureListener
    {
        private TaskCompletionSource<List<GeoAddress>> _tcs;
        
        public AutoCompleteFailureListener(TaskCompletionSource<List<GeoAddress>> tcs)
        {
            _tcs = tcs;
        }
        
        public void OnFailure(Java.Lang.Exception e)
        {
            _tcs.SetResult(new List<GeoAddress>());
        }
    }
}
