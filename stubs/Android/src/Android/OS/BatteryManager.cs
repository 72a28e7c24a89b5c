// Stands in for Android.OS.BatteryManager (Mono.Android): the keys and status values of the sticky battery-changed
// intent that RegisterReceiver(null, filter) hands back.
namespace Android.OS
{
    public class BatteryManager : Java.Lang.Object
    {
        public const string ExtraStatus = "status";
        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
        public const string ExtraPlugged = "plugged";

        public const int BatteryStatusUnknown = 1;
        public const int BatteryStatusCharging = 2;
        public const int BatteryStatusDischarging = 3;
        public const int BatteryStatusNotCharging = 4;
        public const int BatteryStatusFull = 5;
    }
}
