/*
 * Tracks session inactivity expiry and a temporary lockout on sending authentication codes, each
 * with its own 10-second polling timer. The inactivity timer compares the current time with
 * _sessionExpiresTime, which ResetInActivityTimer sets. Once that time has passed, it asks
 * AuthenticationHelper on the main thread to log in again, unless the check is suspended.
 * HandleBeforeLogin suspends the check, and HandleAfterLogin resets the expiry and resumes it. The
 * lockout timer clears IsAbilityToSendAuthenticationCodeLocked once _lockedVerificationExpires
 * passes, then disposes itself.
 */
using System.Timers;
using Timer = System.Timers.Timer;

namespace JalneTia
{
    public class SessionTrackerHelper
    {
        Timer _inActivityTimer;
        Timer _sendVerificationDisabledTimer;
        DateTime _sessionExpiresTime;
        DateTime _lockedVerificationExpires;
        public Guid? PreviousLoginId { get; set; }
        public bool IsSessionExpired { get; set; }
        public bool IsTimerSuspended { get; set; }
        public bool IsAbilityToSendAuthenticationCodeLocked { get; set; }

        public int RemainingLockedMins
        {
            get
            {
                if (_sendVerificationDisabledTimer == null) return 0;
                // Rounds up, so 4.2 minutes left reports 5.
                return (int)Math.Ceiling((_lockedVerificationExpires - DateTime.Now).TotalMinutes);
            } 
        }

        public void Initialize()
        {
            IsTimerSuspended = false;
            InitInActivityTimer();
        }

        void InitInActivityTimer()
        {
            // The expiry is set before the timer starts; otherwise the first tick would compare
            // against a default DateTime and treat the session as expired.
            ResetInActivityTimer();
            _inActivityTimer = new Timer { Interval = TimeSpan.FromSeconds(10).TotalMilliseconds };
            _inActivityTimer.Elapsed += HandleTimeElapsed;
            _inActivityTimer.Start();
        }

        void HandleTimeElapsed(object sender, EventArgs args)
        {
            if (IsTimerSuspended)
                return;

            // Polling continues after expiry, so the login request repeats on every tick until
            // IsTimerSuspended is set.
            if (DateTime.Now < _sessionExpiresTime)
                return;

            ServiceManager.ThreadingService.InvokeOnMainThread(AppContext.Current.AuthenticationHelper.LoginForExpiredSession);
        }

        public void ResetInActivityTimer()
        {
            // Ordinary sessions get a sliding expiry of now plus AppSettings.SessionTimeout,
            // pushed forward on each reset.
            if (AppContext.Current.SessionInfo == null
                || string.IsNullOrWhiteSpace(AppContext.Current.SessionInfo.ExpiresOn)
                || !AppContext.Current.SessionInfo.IsAutoLoginSession)
            {
                _sessionExpiresTime = DateTime.Now.Add(AppSettings.SessionTimeout);
                return;
            }

            // Auto-login sessions expire at the server-given ExpiresOn time instead, so resets do
            // not extend them.
            _sessionExpiresTime = DateTime.Parse(AppContext.Current.SessionInfo.ExpiresOn);
        }

        public void HandleBeforeLogin(bool isSessionExpired)
        {
            IsSessionExpired = isSessionExpired;

            // PreviousLoginId is kept only when the login follows an expired session.
            if (!isSessionExpired)
                PreviousLoginId = null;

            IsTimerSuspended = true;
        }

        public void HandleAfterLogin()
        {
            ResetInActivityTimer();
            IsSessionExpired = false;
            PreviousLoginId = null;
            IsTimerSuspended = false;
        }

        public void LockAbilityToSendAuthenticationCodes(int resultLockoutTime)
        {
            IsAbilityToSendAuthenticationCodeLocked = true;

            // While a lockout timer exists, repeat calls do not extend or restart the expiry.
            if (_sendVerificationDisabledTimer == null)
            {
                _lockedVerificationExpires = DateTime.Now.Add(TimeSpan.FromMinutes(resultLockoutTime));
                _sendVerificationDisabledTimer = new Timer() { Interval = TimeSpan.FromSeconds(10).TotalMilliseconds };
                _sendVerificationDisabledTimer.Elapsed += HandleLockedTimerElapsed;
                _sendVerificationDisabledTimer.Start();
            }
        }

        void HandleLockedTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Because of the 10-second polling, unlocking can lag the expiry by up to one
            // interval.
            if (DateTime.Now < _lockedVerificationExpires)
                return;

            _sendVerificationDisabledTimer.Stop();
            _sendVerificationDisabledTimer.Dispose();
            IsAbilityToSendAuthenticationCodeLocked = false;
            _lockedVerificationExpires = DateTime.MinValue;
            _sendVerificationDisabledTimer = null;
        }
    }
}
