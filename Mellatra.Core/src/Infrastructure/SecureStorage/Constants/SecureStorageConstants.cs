namespace Mellatra.Core.Infrastructure.SecureStorage.Constants
{
    /// <summary>
    /// Secure storage constants.
    /// </summary>
    public class SecureStorageConstants
    {
        /// <summary>
        /// The login identifier.
        /// </summary>
        public const string LoginId = "LoginID";

        /// <summary>
        /// The session identifier.
        /// </summary>
        public const string SessionId = "SessionID";

        /// <summary>
        /// The device identifier.
        /// </summary>
        public const string DeviceId = "DeviceId";

        /// <summary>
        /// The is pin enabled
        /// </summary>
        public const string IsPinEnabled = "IsPinEnabled";
    }
}
