// Stand-in for Mono.Android's Java.Lang runtime classes the code calls: Class, Enum, IRunnable,
// Runnable, Thread, JavaSystem, Runtime, Math and Java.Lang.Ref.WeakReference.
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed partial class Class : Object
    {
        public Class(string jniName)
        {
            Name = jniName.Replace('/', '.');
        }

        public string Name { get; }

        public string SimpleName => Name.Substring(Name.LastIndexOfAny(new[] { '.', '$' }) + 1);

        /// <summary>The Java class of a managed type: its registered name, else the name its Java
        /// callable wrapper would get (the managed full name in lower case).</summary>
        public static Class FromType(Type type) =>
            new Class(type.GetCustomAttributes(typeof(RegisterAttribute), false).OfType<RegisterAttribute>().FirstOrDefault()?.Name ?? (type.Namespace?.ToLowerInvariant().Replace('.', '/') + "/" + type.Name));

        public static Class ForName(string className) =>
            JavaSide.HasClass(className.Replace('.', '/')) ? new Class(className) : throw JavaSide.ClassNotFound(className.Replace('.', '/'));

        public override string ToString() => "class " + Name;
    }

    [Register("java/lang/StringBuilder", DoNotGenerateAcw = true)]
    public sealed partial class StringBuilder : Object, ICharSequence
    {
        readonly System.Text.StringBuilder builder = new System.Text.StringBuilder();

        public StringBuilder Append(string str)
        {
            builder.Append(str ?? "null");
            return this;
        }

        public char CharAt(int index) => builder[index];
        public int Length() => builder.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(builder.ToString(start, end - start));
        public override string ToString() => builder.ToString();
    }

    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract partial class Enum : Object
    {
        protected Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public string Name() => ToString();
        /// <summary>
        /// Ordinal is fixed at 0 here and Name gives whatever ToString gives, while Java's
        /// ordinal() gives the constant's position in its declaration and name() gives its declared
        /// name.
        /// </summary>
        public int Ordinal() => 0;
    }

    [Register("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
    public partial interface IRunnable : IJavaObject
    {
        void Run();
    }

    [Register("java/lang/Runnable", DoNotGenerateAcw = true)]
    public sealed partial class Runnable : Object, IRunnable
    {
        readonly Action handler;

        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        public void Run() => handler?.Invoke();
    }

    [Register("java/lang/Thread", DoNotGenerateAcw = true)]
    public partial class Thread : Object, IRunnable
    {
        readonly Action action;

        public Thread() { }
        public Thread(Action runHandler) { action = runHandler; }
        public Thread(IRunnable runnable) { action = runnable == null ? null : runnable.Run; }

        public virtual void Run() => action?.Invoke();

        /// <summary>
        /// Each call starts a new background .NET thread, so a second Start runs Run again and the
        /// thread does not keep the process alive; a Java thread is non-daemon by default, and a
        /// second start() throws IllegalThreadStateException.
        /// </summary>
        public void Start() => new System.Threading.Thread(Run) { IsBackground = true }.Start();

        public static void Sleep(long time) => System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(time));
    }

    public static partial class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static long NanoTime() => System.Diagnostics.Stopwatch.GetTimestamp() * (1_000_000_000L / System.Diagnostics.Stopwatch.Frequency);
        /// <summary>
        /// Reads an environment variable of the same name, not a Java system property, so Java's
        /// standard property names give null unless such a variable is set.
        /// </summary>
        public static string GetProperty(string name) => Environment.GetEnvironmentVariable(name);
        public static string LineSeparator() => "\n";
    }

    /// <summary>The process's runtime: its memory figures are the managed heap's.</summary>
    public partial class Runtime : Object
    {
        static readonly Runtime Current = new Runtime();

        public static Runtime GetRuntime() => Current;
        public long MaxMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
    }

    public static partial class Math
    {
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static long Max(long a, long b) => System.Math.Max(a, b);
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static double Max(double a, double b) => System.Math.Max(a, b);
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static long Min(long a, long b) => System.Math.Min(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static double Min(double a, double b) => System.Math.Min(a, b);
        public static int Abs(int a) => System.Math.Abs(a);
        public static float Abs(float a) => System.Math.Abs(a);
        public static double Abs(double a) => System.Math.Abs(a);
        public static long Round(double a) => (long)System.Math.Floor(a + 0.5d);
        public static int Round(float a) => (int)System.Math.Floor(a + 0.5f);
        public static double Ceil(double a) => System.Math.Ceiling(a);
        public static double Floor(double a) => System.Math.Floor(a);
        public static double Sqrt(double a) => System.Math.Sqrt(a);
        public static double Pow(double a, double b) => System.Math.Pow(a, b);
    }
}

namespace Java.Lang.Ref
{
    [Register("java/lang/ref/WeakReference", DoNotGenerateAcw = true)]
    public partial class WeakReference : Java.Lang.Object
    {
        readonly System.WeakReference target;

        public WeakReference(Java.Lang.Object referent)
        {
            target = new System.WeakReference(referent);
        }

        protected WeakReference(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Java.Lang.Object Get() => target?.Target as Java.Lang.Object;
    }
}
