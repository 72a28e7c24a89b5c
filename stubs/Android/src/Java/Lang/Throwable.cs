// Stand-in for Mono.Android's Java.Lang.Throwable and the Java exception classes the code and the
// bindings name. As in Mono.Android, Throwable is a System.Exception that is also a Java peer.
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public partial class Throwable : System.Exception, IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Throwable", typeof(Throwable));

        IntPtr handle;
        readonly string message;

        public Throwable()
            : this(null)
        {
        }

        public Throwable(string message)
            : this(message, null)
        {
        }

        public Throwable(string message, Throwable cause)
            : base(message, cause)
        {
            this.message = message;
            Cause = cause;
            handle = JavaSide.NewHandle();
            JavaSide.Bind(handle, this);
        }

        /// <summary>
        /// A peer made from a handle keeps a null message and cause here and ignores the ownership
        /// value, whereas Mono.Android reads the message and cause from the Java object.
        /// </summary>
        public Throwable(IntPtr javaReference, JniHandleOwnership transfer)
        {
            handle = javaReference;
            JavaSide.Bind(handle, this);
        }

        public IntPtr Handle => handle;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            JavaSide.Bind(value, this);
        }

        public JniObjectReference PeerReference => new JniObjectReference(handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => typeof(Throwable);

        public Throwable Cause { get; }

        public override string Message => message;

        public virtual string LocalizedMessage => message;

        /// <summary>
        /// A managed exception that is not a Throwable becomes a new plain Throwable holding only
        /// its message and a converted InnerException chain, whereas Mono.Android wraps it in a
        /// proxy throwable that keeps the managed exception.
        /// </summary>
        public static Throwable FromException(System.Exception e) =>
            e as Throwable ?? new Throwable(e?.Message, e?.InnerException == null ? null : FromException(e.InnerException));

        /// <summary>
        /// Writes only the ToString line to standard error, with none of the stack frames or cause
        /// chain that Java's printStackTrace writes.
        /// </summary>
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());

        public override string ToString() =>
            (JavaSide.RegisteredName(GetType()) ?? "java/lang/Throwable").Replace('/', '.') + (message == null ? "" : ": " + message);

        public static explicit operator Object(Throwable value) =>
            value == null ? null : new Object(value.Handle, JniHandleOwnership.DoNotTransfer);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            JavaSide.Unbind(handle, this);
            handle = IntPtr.Zero;
        }
    }

    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public partial class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, Throwable cause) : base(message, cause) { }
        public Exception(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("java/lang/RuntimeException", DoNotGenerateAcw = true)]
    public partial class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, Throwable cause) : base(message, cause) { }
        public RuntimeException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("java/lang/ReflectiveOperationException", DoNotGenerateAcw = true)]
    public partial class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message) { }
        public ReflectiveOperationException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("java/lang/ClassNotFoundException", DoNotGenerateAcw = true)]
    public partial class ClassNotFoundException : ReflectiveOperationException
    {
        public ClassNotFoundException(string message) : base(message) { }
        public ClassNotFoundException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("java/lang/IllegalStateException", DoNotGenerateAcw = true)]
    public partial class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
        public IllegalStateException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("java/lang/IllegalArgumentException", DoNotGenerateAcw = true)]
    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
        public IllegalArgumentException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Java.Lang
{
    [Register("java/lang/NullPointerException", DoNotGenerateAcw = true)]
    public partial class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
        public NullPointerException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
