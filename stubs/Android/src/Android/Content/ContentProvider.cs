// Stands in for Android.Content.ContentProvider (Mono.Android): the base of content providers (FileProvider); the device gives it its context.
using Android.Database;

namespace Android.Content
{
    public abstract class ContentProvider : Java.Lang.Object
    {
        protected ContentProvider() { }
        protected ContentProvider(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; internal set; } = Android.App.Application.Context;
        /// <summary>
        /// Android makes these methods abstract; this stub gives defaults (true, null, 0), so
        /// subclasses need not override them.
        /// </summary>
        public virtual bool OnCreate() => true;
        public virtual ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
        public virtual string GetType(Android.Net.Uri uri) => null;
        public virtual Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values) => null;
        public virtual int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) => 0;
        public virtual int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs) => 0;
    }

    public sealed class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public void Put(string key, string value) => _values[key] = value;
        public void Put(string key, int value) => _values[key] = value;
        public void Put(string key, long value) => _values[key] = value;
        public void Put(string key, bool value) => _values[key] = value;
        public object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
        public string GetAsString(string key) => Get(key)?.ToString();
        public ICollection<string> KeySet() => _values.Keys;
        public int Size() => _values.Count;
    }
}
