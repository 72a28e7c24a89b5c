using System.Threading.Tasks;
using Android.Gms.Tasks;
using Firebase.AppCheck;
using Mellatra.Core.Infrastructure.AppAttestation;

namespace JalneTia
{
    /// <summary>
    /// Asks Firebase App Check (set up in MainActivity with Play Integrity) for a token; a failed
    /// request throws its exception to the caller.
    /// </summary>
    public class MonoDroidFirebaseAppCheckTokenService : IAppAttestationService
    {
        public Task<string> GenerateTokenAsync()
        {
            var tcs = new TaskCompletionSource<string>();
            FirebaseAppCheck.Instance.GetAppCheckToken(false).AddOnCompleteListener(new CompleteListener(tcs));
            return tcs.Task;
        }

        sealed class CompleteListener(TaskCompletionSource<string> tcs) : Java.Lang.Object, IOnCompleteListener
        {
            public void OnComplete(Android.Gms.Tasks.Task task)
            {
                if (task.IsSuccessful)
                    tcs.TrySetResult((task.Result as AppCheckTokenResult)?.Token);
                else
                    tcs.TrySetException(task.Exception);
            }
        }
    }
}
