// Stand-in for Mono.Android's Android.Runtime.JavaList and JavaList<T>: a java.util.ArrayList peer
// whose items are kept on the managed side, as bindings pass and receive java.util.List values.
using System.Collections;
using Java.Interop;

namespace Android.Runtime
{
    [Register("java/util/ArrayList", DoNotGenerateAcw = true)]
    public partial class JavaList : Java.Lang.Object, IList
    {
        protected readonly List<object> items = new List<object>();

        public JavaList()
        {
        }

        public JavaList(IEnumerable items)
        {
            if (items != null)
                foreach (var item in items)
                    this.items.Add(item);
        }

        /// <summary>
        /// The list starts empty here and the Java list's items are never read, unlike
        /// Mono.Android, where a list wrapped from a handle sees the items the Java list holds.
        /// </summary>
        public JavaList(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public int Count => items.Count;
        public bool IsFixedSize => false;
        public bool IsReadOnly => false;
        public bool IsSynchronized => false;
        public object SyncRoot => items;

        public object this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public int Add(object value)
        {
            items.Add(value);
            return items.Count - 1;
        }

        public void Clear() => items.Clear();
        public bool Contains(object value) => items.Contains(value);
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        public void Remove(object value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public override string ToString() => "[" + string.Join(", ", items) + "]";

        /// <summary>The list as Java sees it: a JavaList passes its own handle, any other list a
        /// new java.util.ArrayList holding the same items until the local ref is deleted.</summary>
        public static IntPtr ToLocalJniHandle(IList items)
        {
            if (items == null)
                return IntPtr.Zero;
            if (items is JavaList list)
                return list.Handle;
            var copy = new JavaList(items);
            JavaSide.Pin(copy.Handle);
            return copy.Handle;
        }

        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            handle == IntPtr.Zero ? null : JavaSide.Resolve(handle) as IList ?? new JavaList(handle, transfer);
    }

    [Register("java/util/ArrayList", DoNotGenerateAcw = true)]
    public partial class JavaList<T> : JavaList, IList<T>
    {
        public JavaList()
        {
        }

        public JavaList(IEnumerable<T> items)
            : base(items)
        {
        }

        public JavaList(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public new T this[int index]
        {
            get => (T)items[index];
            set => items[index] = value;
        }

        public void Add(T item) => items.Add(item);
        public bool Contains(T item) => items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => items.Cast<T>().ToList().CopyTo(array, arrayIndex);
        public int IndexOf(T item) => items.IndexOf(item);
        public void Insert(int index, T item) => items.Insert(index, item);
        public bool Remove(T item) => items.Remove(item);
        public new IEnumerator<T> GetEnumerator() => items.Cast<T>().GetEnumerator();

        public static IntPtr ToLocalJniHandle(IList<T> items) =>
            items == null ? IntPtr.Zero : JavaList.ToLocalJniHandle(items as IList ?? items.ToList());

        public static new IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            var value = JavaSide.Resolve(handle);
            // Mono.Android wraps the handle itself, so edits reach the Java list; here a value
            // that is not already an IList<T> is copied into a new list not built from this
            // handle, and transfer is ignored.
            return value as IList<T> ?? new JavaList<T>(((IEnumerable)value ?? Array.Empty<T>()).Cast<T>());
        }
    }
}
