// Stands in for Android.Util (Mono.Android): IAttributeSet, DisplayMetrics of a 420-dpi phone, TypedValue conversions, Log to the console, LruCache and AndroidException.
using Android.Runtime;

namespace Android.Util
{
    /// <summary>
    /// Imitates Android.Util: fixed metrics of one screen, TypedValue unit conversion, a Log that
    /// writes to standard error and keeps each line in Lines, a recency-ordered LruCache and a
    /// SparseArray over a sorted dictionary.
    /// </summary>
    public interface IAttributeSet : IJavaObject, IDisposable
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
        string IdAttribute { get; }
        string ClassAttribute { get; }
        string PositionDescription { get; }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    [Flags]
    public enum DisplayMetricsDensity { Low = 120, Medium = 160, Default = 160, Tv = 213, High = 240, Xhigh = 320, D420 = 420, Xxhigh = 480, Xxxhigh = 640 }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A new instance already holds these 420-dpi, 1080 by 2214 values, unlike Android, where a
        /// new DisplayMetrics is all zeros until SetToDefaults.
        /// </summary>
        public float Density { get; set; } = 2.625f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.D420;
        public float ScaledDensity { get; set; } = 2.625f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2214;
        public float Xdpi { get; set; } = 420f;
        public float Ydpi { get; set; } = 420f;

        public void SetToDefaults()
        {
            Density = 2.625f; DensityDpi = DisplayMetricsDensity.D420; ScaledDensity = 2.625f; WidthPixels = 1080; HeightPixels = 2214; Xdpi = Ydpi = 420f;
        }

        public void SetTo(DisplayMetrics o)
        {
            Density = o.Density; DensityDpi = o.DensityDpi; ScaledDensity = o.ScaledDensity; WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels; Xdpi = o.Xdpi; Ydpi = o.Ydpi;
        }
    }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Data is read as plain pixels here, unlike Android, which decodes it as a packed complex
        /// value that carries its own unit.
        /// </summary>
        public float GetDimension(DisplayMetrics metrics) => ApplyDimension(ComplexUnitType.Px, Data, metrics);

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
            _ => value,
        };

        public static float DeriveDimension(ComplexUnitType unit, float pixels, DisplayMetrics metrics) => pixels / ApplyDimension(unit, 1, metrics);
    }

    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

    /// <summary>Logcat: lines go to the console and are kept (Lines) for a test to read.</summary>
    public static class Log
    {
        public static List<string> Lines { get; } = new List<string>();

        static int Write(LogPriority priority, string tag, string msg, Exception tr = null)
        {
            var line = $"{priority.ToString()[0]}/{tag}: {msg}{(tr == null ? "" : "\n" + tr)}";
            lock (Lines)
                Lines.Add(line);
            Console.Error.WriteLine(line);
            return line.Length;
        }

        public static int Verbose(string tag, string msg) => Write(LogPriority.Verbose, tag, msg);
        public static int Debug(string tag, string msg) => Write(LogPriority.Debug, tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write(LogPriority.Debug, tag, string.Format(format, args));
        public static int Info(string tag, string msg) => Write(LogPriority.Info, tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write(LogPriority.Info, tag, string.Format(format, args));
        public static int Warn(string tag, string msg) => Write(LogPriority.Warn, tag, msg);
        public static int Warn(string tag, string format, params object[] args) => Write(LogPriority.Warn, tag, string.Format(format, args));
        public static int Warn(string tag, Java.Lang.Throwable tr, string msg) => Write(LogPriority.Warn, tag, msg, tr);
        public static int Error(string tag, string msg) => Write(LogPriority.Error, tag, msg);
        public static int Error(string tag, string format, params object[] args) => Write(LogPriority.Error, tag, string.Format(format, args));
        public static int Error(string tag, string msg, Java.Lang.Throwable tr) => Write(LogPriority.Error, tag, msg, tr);
        public static int Error(string tag, Java.Lang.Throwable tr, string msg) => Write(LogPriority.Error, tag, msg, tr);
        public static int Wtf(string tag, string msg) => Write(LogPriority.Assert, tag, msg);
        /// <summary>
        /// Always true in this stub, unlike Android, where the level depends on the tag's setting
        /// and defaults to Info, so Verbose and Debug are normally off.
        /// </summary>
        public static bool IsLoggable(string tag, LogPriority level) => true;
    }

    /// <summary>A cache that drops the least recently used entries once the sizes (SizeOf) pass MaxSize.</summary>
    public class LruCache : Java.Lang.Object
    {
        readonly LinkedList<(Java.Lang.Object Key, Java.Lang.Object Value)> _order = new LinkedList<(Java.Lang.Object, Java.Lang.Object)>();
        readonly Dictionary<Java.Lang.Object, LinkedListNode<(Java.Lang.Object Key, Java.Lang.Object Value)>> _map = new Dictionary<Java.Lang.Object, LinkedListNode<(Java.Lang.Object, Java.Lang.Object)>>(new KeyComparer());

        public LruCache(int maxSize) { MaxSize = maxSize; }

        public int MaxSize { get; private set; }
        public int Size { get; private set; }
        public int HitCount { get; private set; }
        public int MissCount { get; private set; }

        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;
        protected virtual void EntryRemoved(bool evicted, Java.Lang.Object key, Java.Lang.Object oldValue, Java.Lang.Object newValue) { }

        public Java.Lang.Object Get(Java.Lang.Object key)
        {
            lock (_map)
            {
                if (!_map.TryGetValue(key, out var node))
                {
                    MissCount++;
                    return null;
                }
                HitCount++;
                _order.Remove(node);
                _order.AddFirst(node);
                return node.Value.Value;
            }
        }

        /// <summary>
        /// A null value is stored here, unlike Android, which throws NullPointerException for a
        /// null key or value.
        /// </summary>
        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
        {
            Java.Lang.Object previous = null;
            lock (_map)
            {
                if (_map.TryGetValue(key, out var old))
                {
                    previous = old.Value.Value;
                    Size -= SizeOf(key, previous);
                    _order.Remove(old);
                }
                _map[key] = _order.AddFirst((key, value));
                Size += SizeOf(key, value);
            }
            if (previous != null)
                EntryRemoved(false, key, previous, value);
            TrimToSize(MaxSize);
            return previous;
        }

        public Java.Lang.Object Remove(Java.Lang.Object key)
        {
            Java.Lang.Object value;
            lock (_map)
            {
                if (!_map.Remove(key, out var node))
                    return null;
                _order.Remove(node);
                value = node.Value.Value;
                Size -= SizeOf(key, value);
            }
            EntryRemoved(false, key, value, null);
            return value;
        }

        public void TrimToSize(int maxSize)
        {
            while (true)
            {
                (Java.Lang.Object Key, Java.Lang.Object Value) last;
                lock (_map)
                {
                    if (Size <= maxSize || _order.Count == 0)
                        return;
                    last = _order.Last.Value;
                    _order.RemoveLast();
                    _map.Remove(last.Key);
                    Size -= SizeOf(last.Key, last.Value);
                }
                EntryRemoved(true, last.Key, last.Value, null);
            }
        }

        public void EvictAll() => TrimToSize(-1);

        /// <summary>
        /// Keys match when their types and ToString texts are equal, unlike Android, which compares
        /// keys by their equals and hashCode.
        /// </summary>
        sealed class KeyComparer : IEqualityComparer<Java.Lang.Object>
        {
            public bool Equals(Java.Lang.Object x, Java.Lang.Object y) => x?.ToString() == y?.ToString() && x?.GetType() == y?.GetType();
            public int GetHashCode(Java.Lang.Object obj) => obj?.ToString()?.GetHashCode() ?? 0;
        }
    }

    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException() { }
        public AndroidException(string message) : base(message) { }
    }

    public class Size : Java.Lang.Object
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    public class SparseArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, Java.Lang.Object> _values = new SortedDictionary<int, Java.Lang.Object>();
        public int Size() => _values.Count;
        public Java.Lang.Object Get(int key) => _values.TryGetValue(key, out var v) ? v : null;
        public void Put(int key, Java.Lang.Object value) => _values[key] = value;
        public void Remove(int key) => _values.Remove(key);
        public int KeyAt(int index) => _values.Keys.ElementAt(index);
        public Java.Lang.Object ValueAt(int index) => _values.Values.ElementAt(index);
    }
}
