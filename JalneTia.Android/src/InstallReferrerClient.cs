/*
 * Wraps the Android install referrer service in awaitable calls. StartConnection hooks a callback
 * onto _referrerSetupCompleted and asks the service to connect, and the returned task completes
 * when OnInstallReferrerSetupFinished reports the result. Both getters read the referrer details
 * directly while _isConnected is set, and otherwise connect first, falling back to an empty string
 * or 0 when the connection fails. Dispose ends the service connection before the base dispose
 * runs.
 */
using System;
using System.Threading.Tasks;
using Com.Android.Installreferrer.Api;

namespace JalneTia
{
    public class InstallReferrerClient : Java.Lang.Object, IInstallReferrerStateListener
    {
        private readonly Com.Android.Installreferrer.Api.InstallReferrerClient _referrerClient;

        private Action<bool> _referrerSetupCompleted;
        private bool _isConnected;

        public InstallReferrerClient()
        {
            _referrerClient = Com.Android.Installreferrer.Api.InstallReferrerClient.NewBuilder(MainActivity.Instance).Build();
        }

        public async Task<bool> StartConnection()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // Handlers are added and not removed, so a later setup result also reaches tasks from
            // earlier calls; TrySetResult lets those already completed tasks ignore it.
            _referrerSetupCompleted += (bool result) => { tcs.TrySetResult(result); };
            _referrerClient.StartConnection(this);
            return await tcs.Task;
        }

        public void OnInstallReferrerServiceDisconnected()
        {
            // Clearing the flag makes the next getter call reconnect before reading.
            _isConnected = false;
        }

        public void OnInstallReferrerSetupFinished(int responseCode)
        {
            // Response code 0 is the library's OK result; any other code completes the pending
            // task with false and leaves _isConnected as it was.
            if (responseCode == 0)
            {
                _isConnected = true;
                _referrerSetupCompleted?.Invoke(true);
            }
            else
            {
                _referrerSetupCompleted?.Invoke(false);
            }
        }

        public async Task<string> GetInstallReferrerString()
        {
            if (_isConnected)
                return _referrerClient.InstallReferrer.InstallReferrer;
            else
            {
                bool connected = await StartConnection();
                return connected ? _referrerClient.InstallReferrer.InstallReferrer : string.Empty;
            }
        }
        
        public async Task<long> GetReferrerClickTimestampSeconds()
        {
            if (_isConnected)
                return _referrerClient.InstallReferrer.ReferrerClickTimestampSeconds;
            else
            {
                bool connected = await StartConnection();
                return connected ? _referrerClient.InstallReferrer.ReferrerClickTimestampSeconds : 0;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            _referrerClient.EndConnection();

            base.Dispose(disposing);
        }
    }
}
