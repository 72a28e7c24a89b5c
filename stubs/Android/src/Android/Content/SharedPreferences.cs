// Stands in for Android.Content ISharedPreferences, ContentResolver and the DialogInterface listeners (Mono.Android): preferences persist to a JSON file; content URIs resolve to files.
using System.Text.Json;
using Android.Database;
using Android.OS;

namespace Android.Content
{
    public interface ISharedPreferences : Android.Runtime.IJavaObject, IDisposable
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject, IDisposable
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : Android.Runtime.IJavaObject, IDisposable
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string _file;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        public SharedPreferences(string file)
        {
            _file = file;
            if (!System.IO.File.Exists(file))
                return;
            using var doc = JsonDocument.Parse(System.IO.File.ReadAllText(file));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                _values[p.Name] = p.Value.ValueKind switch
                {
                    JsonValueKind.String => p.Value.GetString(),
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Array => p.Value.EnumerateArray().Select(e => e.GetString()).ToList(),
                    JsonValueKind.Number => p.Value.TryGetInt64(out var l) ? l : p.Value.GetDouble(),
                    _ => null,
                };
            }
        }

        public IDictionary<string, object> All => new Dictionary<string, object>(_values);
        public bool Contains(string key) => _values.ContainsKey(key);
        public string GetString(string key, string defValue) => _values.TryGetValue(key, out var v) && v is string s ? s : defValue;
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => _values.TryGetValue(key, out var v) && v is List<string> l ? l : defValues;
        /// <summary>
        /// Unlike Android, which throws ClassCastException when the stored value has another type,
        /// this getter and the ones beside it return the default instead.
        /// </summary>
        public int GetInt(string key, int defValue) => _values.TryGetValue(key, out var v) && v is long or int or double ? Convert.ToInt32(v) : defValue;
        public long GetLong(string key, long defValue) => _values.TryGetValue(key, out var v) && v is long or int or double ? Convert.ToInt64(v) : defValue;
        public float GetFloat(string key, float defValue) => _values.TryGetValue(key, out var v) && v is long or int or double or float ? Convert.ToSingle(v) : defValue;
        public bool GetBoolean(string key, bool defValue) => _values.TryGetValue(key, out var v) && v is bool b ? b : defValue;
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => _listeners.Add(listener);
        /// <summary>
        /// Android holds these listeners weakly; this stub keeps strong references until they are
        /// unregistered.
        /// </summary>
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => _listeners.Remove(listener);

        void Write(Dictionary<string, object> changes, bool clear)
        {
            if (clear)
                _values.Clear();
            foreach (var c in changes)
            {
                if (c.Value == null)
                    _values.Remove(c.Key);
                else
                    _values[c.Key] = c.Value;
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_file));
            System.IO.File.WriteAllText(_file, JsonSerializer.Serialize(_values));
            // Unlike Android, which notifies only for keys whose value actually changed, this stub
            // notifies for every key in the edit, even if the value is unchanged.
            foreach (var key in changes.Keys)
                foreach (var l in _listeners.ToList())
                    l.OnSharedPreferenceChanged(this, key);
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _owner;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            bool _clear;

            public Editor(SharedPreferences owner) { _owner = owner; }

            ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, (long)value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, (double)value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { _clear = true; return this; }
            /// <summary>
            /// This stub always returns true, and a failed write throws instead; Android returns
            /// false when the write fails.
            /// </summary>
            public bool Commit() { _owner.Write(_changes, _clear); return true; }
            /// <summary>
            /// Unlike Android, which updates memory at once and writes to disk in the background,
            /// this stub writes synchronously through Commit.
            /// </summary>
            public void Apply() => Commit();
        }
    }

    /// <summary>Resolves file:// URIs, and content:// URIs that a host registers with AddContent, to files.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        static readonly Dictionary<string, (string Path, string MimeType)> Content = new Dictionary<string, (string, string)>();
        readonly Context _context;

        internal ContentResolver(Context context) { _context = context; }

        /// <summary>Makes content:// uri answer with the given file (as a document provider would).</summary>
        public static void AddContent(Android.Net.Uri uri, string path, string mimeType) => Content[uri.ToString()] = (path, mimeType);

        internal static string PathOf(Android.Net.Uri uri)
        {
            if (uri == null)
                return null;
            if (Content.TryGetValue(uri.ToString(), out var c))
                return c.Path;
            return uri.Scheme == "file" || uri.Scheme == null ? uri.Path : null;
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var path = PathOf(uri);
            if (path == null || !System.IO.File.Exists(path))
                throw new Java.IO.FileNotFoundException(uri?.ToString());
            return System.IO.File.OpenRead(path);
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var path = PathOf(uri) ?? throw new Java.IO.FileNotFoundException(uri?.ToString());
            return System.IO.File.Create(path);
        }

        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode)
        {
            var path = PathOf(uri);
            if (path == null || (!mode.Contains('w') && !System.IO.File.Exists(path)))
                throw new Java.IO.FileNotFoundException(uri?.ToString());
            return new ParcelFileDescriptor(path, mode);
        }

        public string GetType(Android.Net.Uri uri)
        {
            if (uri != null && Content.TryGetValue(uri.ToString(), out var c) && c.MimeType != null)
                return c.MimeType;
            var path = PathOf(uri);
            return path == null ? null : Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(System.IO.Path.GetExtension(path).TrimStart('.').ToLowerInvariant());
        }

        /// <summary>Answers OpenableColumns/MediaStore columns (_display_name, _size, _data, mime_type) for a resolved file.</summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var path = PathOf(uri);
            if (path == null || !System.IO.File.Exists(path))
                return null;
            var row = new Dictionary<string, object>
            {
                ["_display_name"] = System.IO.Path.GetFileName(path),
                ["_size"] = new FileInfo(path).Length,
                ["_data"] = path,
                ["mime_type"] = GetType(uri),
                ["_id"] = 1L,
            };
            var columns = projection ?? row.Keys.ToArray();
            return new MatrixCursor(columns, new[] { columns.Select(c => row.TryGetValue(c, out var v) ? v : null).ToArray() });
        }

        /// <summary>
        /// This stub does nothing here, while Android grants a persistable permission for the URI.
        /// </summary>
        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) { }
        /// <summary>
        /// This stub does nothing here, while Android notifies the observers registered for the
        /// URI.
        /// </summary>
        public void NotifyChange(Android.Net.Uri uri, Android.Database.ContentObserver observer) { }
    }

    public interface IDialogInterface : Android.Runtime.IJavaObject, IDisposable
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject, IDisposable
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject, IDisposable
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnShowListener : Android.Runtime.IJavaObject, IDisposable
    {
        void OnShow(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject, IDisposable
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnKeyListener : Android.Runtime.IJavaObject, IDisposable
    {
        bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e);
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    public enum DialogButtonType { Neutral = -3, Negative = -2, Positive = -1 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}
