namespace JalneTia
{
    /// <summary>
    /// What a sign in returns: the session and the start-up data of its company.
    /// </summary>
    public class LoginWithStartupData
    {
        public SessionInfo SessionInfo { get; set; }
        public StartupData StartupData { get; set; }
    }

    /// <summary>
    /// Answer to a request for a verification code by SMS.
    /// </summary>
    public class DeviceVerificationCodeResult
    {
        public string MobilePhoneNumber { get; set; }
        public bool IsMobilePhoneNumberBlacklisted { get; set; }
        public bool IsLockedOut { get; set; }
        public int LockoutTime { get; set; }
    }

    /// <summary>
    /// Answer to a verification code; on success it carries the sign in.
    /// </summary>
    public class DeviceVerificationResult
    {
        public bool Success { get; set; }
        public bool CodeExpired { get; set; }
        public bool IsLockedOut { get; set; }
        public int LockoutTime { get; set; }
        public LoginWithStartupData LoginWithStartupData { get; set; }
    }

    /// <summary>
    /// Answer to signing in from a device trusted before.
    /// </summary>
    public class TrustedDeviceResult
    {
        public bool Success { get; set; }
        public LoginWithStartupData LoginWithStartupData { get; set; }
    }
}
