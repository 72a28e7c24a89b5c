namespace JalneTia
{
    /// <summary>
    /// The push (c2dm) intent actions that NotificationsBroadcastReceiver and NotificationsIntentService
    /// handle, as 001's copies of those classes spell them out.
    /// </summary>
    public static class Constants
    {
        public const string RECEIVE_ACTION = "com.google.android.c2dm.intent.RECEIVE";
        public const string REGISTRATION_ACTION = "com.google.android.c2dm.intent.REGISTRATION";
        public const string RETRY_ACTION = "com.google.android.gcm.intent.RETRY";
    }
}
