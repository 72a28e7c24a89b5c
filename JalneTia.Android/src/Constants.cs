namespace JalneTia
{
    /// <summary>
    /// The push (c2dm) intent actions that NotificationsBroadcastReceiver and NotificationsIntentService
    /// handle, as the older copies of those classes in Copies/ spell them out.
    /// </summary>
    public static class Constants
    {
        public const string RECEIVE_ACTION = "com.google.android.c2dm.intent.RECEIVE";
        public const string REGISTRATION_ACTION = "com.google.android.c2dm.intent.REGISTRATION";
        public const string RETRY_ACTION = "com.google.android.gcm.intent.RETRY";
    }
}
