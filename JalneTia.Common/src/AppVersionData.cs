/*
 * Holds app version details and an upgrade prompt, whose snooze time defaults to seven days unless
 * set.
 */
using System;

namespace JalneTia
{
    public class AppVersionData
    {
        public string AppVersion { get; set; }
        public TimeSpan AppUpdateMessageSnoozeTime { get; set; } = TimeSpan.FromDays(7);
        public string AppStoreUrl { get; set; }
        public string AppVersionUpgradeMessage { get; set; }
    }
}
