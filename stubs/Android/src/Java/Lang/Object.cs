// Stand-in for Mono.Android's Java.Lang.Object: the managed peer of a Java object and the base of
// every Android class in the stand-in. A peer created in managed code gets a handle of its own on
// the stand-in Java side (JavaSide); bound classes get theirs from StartCreateInstance.
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;

        public Object()
        {
            SetHandle(JavaSide.NewHandle(), JniHandleOwnership.TransferLocalRef);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        public IntPtr Handle => handle;

        public JniObjectReference PeerReference => new JniObjectReference(handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => class_ref;

        protected virtual Type ThresholdType => typeof(Object);

        /// <summary>
        /// Built from the managed type's registered name, else from the peer members' type name,
        /// whereas Mono.Android asks Java for the object's runtime class.
        /// </summary>
        public Class Class => new Class(JavaSide.RegisteredName(GetType()) ?? JniPeerMembers.JniPeerTypeName);

        /// <summary>
        /// The ownership value is ignored: the handle is stored as given and bound to this peer,
        /// while Mono.Android uses it to decide whether to take a global reference and release the
        /// one passed in.
        /// </summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            JavaSide.Bind(value, this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (handle == IntPtr.Zero)
                return;
            JavaSide.Unbind(handle, this);
            handle = IntPtr.Zero;
        }

        public override string ToString() =>
            (JavaSide.RegisteredName(GetType()) ?? "java/lang/Object").Replace('/', '.') + "@" + GetHashCode().ToString("x");

        public override bool Equals(object obj) => ReferenceEquals(this, obj);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer)
            where T : class => GetObject<T>(handle, transfer);

        /// <summary>The managed peer of a Java handle: the live peer when there is one, else a new
        /// wrapper of T (for an interface, its generated Invoker).</summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer)
            where T : class => (T)GetObject(handle, transfer, typeof(T));

        public static object GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            if (handle == IntPtr.Zero)
                return null;
            var value = JavaSide.Resolve(handle);
            if (type.IsInstanceOfType(value))
                return value;
            if (value is string s && type.IsAssignableFrom(typeof(String)))
                return new String(s);
            var wrapper = type;
            if (type.IsInterface || type.IsAbstract)
                wrapper = type.Assembly.GetType(type.FullName + "Invoker") ?? type.Assembly.GetType(type.Namespace + "." + type.Name + "Invoker");
            if (wrapper == null)
                throw new InvalidCastException($"Unable to convert instance of type '{JavaSide.ClassNameOfInstance(handle)}' to type '{type}'.");
            return Activator.CreateInstance(wrapper, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { handle, transfer }, null);
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(float value) => new Float(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(bool value) => new Boolean(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Number)value).IntValue();
        public static explicit operator long(Object value) => ((Number)value).LongValue();
        public static explicit operator float(Object value) => ((Number)value).FloatValue();
        public static explicit operator double(Object value) => ((Number)value).DoubleValue();
        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();
    }
}
