// Stands in for Android.OS Bundle, Build, Environment, IBinder, IParcelable, ParcelFileDescriptor, Vibrator and PowerManager (Mono.Android): a Bundle keeps typed values by key; Build describes a recent phone.
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// A Bundle keeps typed values in a dictionary by key, and each getter returns the stored value
    /// only when its type matches, else the default. The other classes describe a fixed recent
    /// phone with mounted, emulated storage and present a process, power and vibration state that
    /// never changes.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }

        public ICollection<string> KeySet() => _values.Keys.ToList();
        public int Size() => _values.Count;
        public bool IsEmpty => _values.Count == 0;
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public void Remove(string key) => _values.Remove(key);
        public void Clear() => _values.Clear();
        public void PutAll(Bundle bundle) { foreach (var kv in bundle._values) _values[kv.Key] = kv.Value; }

        internal void Put(string key, object value) => _values[key] = value;
        /// <summary>
        /// Only Java objects and the six boxed primitive types come back here. Arrays, lists and
        /// other stored values give null, where Android returns the value.
        /// </summary>
        public Java.Lang.Object Get(string key) => _values.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? Box(v) : null;
        static Java.Lang.Object Box(object v) => v switch
        {
            string s => new Java.Lang.String(s),
            int i => new Java.Lang.Integer(i),
            long l => new Java.Lang.Long(l),
            bool b => new Java.Lang.Boolean(b),
            double d => new Java.Lang.Double(d),
            float f => new Java.Lang.Float(f),
            _ => null,
        };
        internal object Raw(string key) => _values.TryGetValue(key, out var v) ? v : null;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);
        public void PutStringArrayList(string key, IList<string> value) => Put(key, value?.ToList());
        public void PutIntArray(string key, int[] value) => Put(key, value);
        public void PutByteArray(string key, byte[] value) => Put(key, value);
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);
        public void PutSerializable(string key, Java.IO.ISerializable value) => Put(key, value);

        public string GetString(string key) => Raw(key) as string;
        public string GetString(string key, string defaultValue) => Raw(key) as string ?? defaultValue;
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => Raw(key) is int i ? i : defaultValue;
        public long GetLong(string key) => GetLong(key, 0);
        /// <summary>
        /// An int stored under the key is widened to long here. Android's getLong returns the
        /// default for a stored int. GetDouble likewise widens a float here but not in Android.
        /// </summary>
        public long GetLong(string key, long defaultValue) => Raw(key) switch { long l => l, int i => i, _ => defaultValue };
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Raw(key) is bool b ? b : defaultValue;
        public double GetDouble(string key) => GetDouble(key, 0);
        public double GetDouble(string key, double defaultValue) => Raw(key) switch { double d => d, float f => f, _ => defaultValue };
        public float GetFloat(string key, float defaultValue) => Raw(key) is float f ? f : defaultValue;
        public string[] GetStringArray(string key) => Raw(key) as string[];
        public IList<string> GetStringArrayList(string key) => Raw(key) as IList<string>;
        public int[] GetIntArray(string key) => Raw(key) as int[];
        public byte[] GetByteArray(string key) => Raw(key) as byte[];
        public Java.Lang.Object GetParcelable(string key) => Raw(key) as Java.Lang.Object;
        public Bundle GetBundle(string key) => Raw(key) as Bundle;
        public Java.IO.ISerializable GetSerializable(string key) => Raw(key) as Java.IO.ISerializable;
    }

    public interface IParcelable : IJavaObject, IDisposable
    {
    }

    public interface IBinder : IJavaObject, IDisposable
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public enum BuildVersionCodes
    {
        Base = 1, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32,
        Tiramisu = 33, UpsideDownCake = 34, VanillaIceCream = 35, Baklava = 36, CurDevelopment = 10000,
    }

    /// <summary>The stand-in device: a recent phone.</summary>
    public static class Build
    {
        public static string Manufacturer { get; set; } = "Google";
        public static string Model { get; set; } = "Pixel 8";
        public static string Brand { get; set; } = "google";
        public static string Device { get; set; } = "shiba";
        public static string Product { get; set; } = "shiba";
        public static string Hardware { get; set; } = "shiba";
        public static string Fingerprint { get; set; } = "google/shiba/shiba:15/stand-in/1:user/release-keys";
        public static string Serial => "unknown";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.VanillaIceCream;
            public static string Release { get; set; } = "15";
            public static string Codename => "REL";
            public static string Incremental => "1";
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryMovies = "Movies";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryMusic = "Music";
        public const string MediaMounted = "mounted";

        public static string ExternalStorageState => MediaMounted;
        public static bool IsExternalStorageEmulated => true;

        /// <summary>Shared storage: the device's data folder's "sdcard" subfolder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                // Android's shared storage is the device's own path. Here it is a sibling "sdcard"
                // folder of the device context's data folder, and it is created on every read.
                var path = System.IO.Path.Combine(Android.Content.DeviceContext.Instance.DataDir, "..", "sdcard");
                Directory.CreateDirectory(path);
                return new Java.IO.File(System.IO.Path.GetFullPath(path));
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = System.IO.Path.Combine(ExternalStorageDirectory.AbsolutePath, type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public static Java.IO.File DataDirectory => new Java.IO.File(Android.Content.DeviceContext.Instance.DataDir);
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        readonly string _path;
        readonly string _mode;

        internal ParcelFileDescriptor(string path, string mode) { _path = path; _mode = mode; }

        public long StatSize => System.IO.File.Exists(_path) ? new FileInfo(_path).Length : -1;
        public Java.IO.FileDescriptor FileDescriptor => new Java.IO.FileDescriptor();
        public int Fd => 0;
        public string Path => _path;
        public void Close() { }
        public Stream OpenStream() => _mode.Contains('w') ? System.IO.File.Open(_path, FileMode.OpenOrCreate) : System.IO.File.OpenRead(_path);
    }

    public class Vibrator : Java.Lang.Object
    {
        public bool HasVibrator => true;
        public long LastVibrationMillis { get; private set; }
        public void Vibrate(long milliseconds) => LastVibrationMillis = milliseconds;
        public void Vibrate(VibrationEffect effect) => LastVibrationMillis = effect?.Milliseconds ?? 0;
        public void Cancel() => LastVibrationMillis = 0;
    }

    public class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;
        internal long Milliseconds;
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect { Milliseconds = milliseconds };
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsInteractive => true;
        public bool IsPowerSaveMode => false;
        public bool IsIgnoringBatteryOptimizations(string packageName) => true;
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            public void Acquire() => IsHeld = true;
            /// <summary>
            /// The timeout is ignored: the lock stays held until Release, whereas Android releases
            /// it after the timeout.
            /// </summary>
            public void Acquire(long timeout) => IsHeld = true;
            public void Release() => IsHeld = false;
        }
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1, Full = 26, ScreenBright = 10, ScreenDim = 6, AcquireCausesWakeup = 268435456 }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;
        public static int MyUid() => 10000;
        /// <summary>
        /// Android kills the process. This does nothing, and MyUid is always 10000.
        /// </summary>
        public static void KillProcess(int pid) { }
    }

    public sealed class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }
        public void Cancel() => IsCanceled = true;
    }
}
