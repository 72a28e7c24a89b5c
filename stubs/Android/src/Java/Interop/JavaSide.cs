// Stand-in for the Java VM behind JNI (the Java side that Mono.Android's JNIEnv and Java.Interop's
// JniPeerMembers talk to). It plays a device plainly: handles map to managed peers or to Java-only
// values (strings, arrays, lists, classes); every JNI method, constructor and field access made
// through the stand-in is recorded in Calls with its arguments resolved, so a test can read what
// reached Java. Platform classes (java/, android/, androidx/ ...) answer Java's defaults; any other
// class (a bound library such as LiTr or CaldeTra) is absent, as on a device without that library,
// and throws Java.Lang.ClassNotFoundException unless the device has its Java side (Install, a host's
// own libraries) or a test gives one through Provide, which stands over the installed one until Withdraw.
using System.Collections.Concurrent;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    public enum JniCallKind
    {
        Constructor,
        Instance,
        Nonvirtual,
        Static,
        GetField,
        SetField,
    }

    /// <summary>One call that reached the Java side: class, member name and JNI signature, the
    /// receiver (null for static calls and constructors), and the arguments as managed values
    /// (Java strings as string, arrays as arrays, lists as JavaList, objects as their peers).</summary>
    public class JniCall
    {
        public string ClassName { get; init; }
        public string Name { get; init; }
        public string Signature { get; init; }
        public JniCallKind Kind { get; init; }
        public object Self { get; init; }
        public IntPtr Handle { get; init; }
        public object[] Arguments { get; init; }

        public override string ToString() =>
            $"{Kind} {ClassName}.{Name}{Signature}({string.Join(", ", Arguments.Select(a => a?.ToString() ?? "null"))})";
    }

    public static class JavaSide
    {
        static readonly string[] PlatformPackages =
        {
            "java/", "javax/", "android/", "androidx/", "dalvik/", "kotlin/", "kotlinx/", "org/json/", "org/xml/",
            "org/w3c/", "com/google/", "mono/", "crc64", "com/android/",
        };

        class Entry
        {
            public object Strong;
            public WeakReference Weak;
            public object Target => Strong ?? Weak?.Target;
        }

        class JavaClass
        {
            public string Name;
        }

        internal class JavaMember
        {
            public string ClassName;
            public string Name;
            public string Signature;
        }

        static readonly ConcurrentDictionary<IntPtr, Entry> handles = new ConcurrentDictionary<IntPtr, Entry>();
        static readonly ConcurrentDictionary<string, IntPtr> classes = new ConcurrentDictionary<string, IntPtr>();
        static readonly ConcurrentDictionary<string, Func<JniCall, object>> providers = new ConcurrentDictionary<string, Func<JniCall, object>>();
        static readonly ConcurrentDictionary<string, Func<JniCall, object>> installed = new ConcurrentDictionary<string, Func<JniCall, object>>();
        static readonly ConcurrentDictionary<(IntPtr, string), object> fields = new ConcurrentDictionary<(IntPtr, string), object>();
        static readonly List<JniCall> calls = new List<JniCall>();
        static long next = 0x10000;

        /// <summary>Every call that reached the Java side so far, oldest first.</summary>
        public static IReadOnlyList<JniCall> Calls
        {
            get { lock (calls) return calls.ToArray(); }
        }

        /// <summary>Calls to one Java class (JNI name, e.g. "com/solrolin/android/litr/MediaTransformer").</summary>
        public static IReadOnlyList<JniCall> CallsTo(string className) =>
            Calls.Where(c => c.ClassName == className).ToArray();

        public static void ClearCalls()
        {
            lock (calls) calls.Clear();
        }

        /// <summary>Gives the Java side of a class that the device lacks: answer receives each call
        /// to it and returns the Java result (ignored for void methods and constructors).</summary>
        public static void Provide(string className, Func<JniCall, object> answer) => providers[className] = answer;

        public static void Withdraw(string className) => providers.TryRemove(className, out _);

        /// <summary>Puts a library's Java side on the device as its own (what a host installs at start).</summary>
        public static void Install(string className, Func<JniCall, object> answer) => installed[className] = answer;

        public static bool HasClass(string className) =>
            className != null && (providers.ContainsKey(className) || installed.ContainsKey(className) || PlatformPackages.Any(p => className.StartsWith(p, StringComparison.Ordinal)));

        internal static Java.Lang.ClassNotFoundException ClassNotFound(string className) =>
            new Java.Lang.ClassNotFoundException($"Didn't find class \"{className.Replace('/', '.')}\" on path: DexPathList[[],nativeLibraryDirectories=[]]");

        internal static IntPtr NewHandle() => (IntPtr)Interlocked.Increment(ref next);

        /// <summary>Binds a managed peer to its handle; what the handle already stands for (a live
        /// peer or a Java-only value) keeps it, and the new peer is only a wrapper of it.</summary>
        internal static void Bind(IntPtr handle, object peer)
        {
            if (handle == IntPtr.Zero)
                return;
            handles.AddOrUpdate(handle, _ => new Entry { Weak = new WeakReference(peer) },
                (_, e) => e.Target != null ? e : new Entry { Weak = new WeakReference(peer) });
        }

        internal static void Unbind(IntPtr handle, object peer)
        {
            if (handles.TryGetValue(handle, out var e) && e.Target == peer)
                handles.TryRemove(handle, out _);
        }

        /// <summary>A Java-only value (string, array, list, class) held until its local ref is deleted.</summary>
        internal static IntPtr NewValue(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            var handle = NewHandle();
            handles[handle] = new Entry { Strong = value };
            return handle;
        }

        internal static void Pin(IntPtr handle)
        {
            if (handles.TryGetValue(handle, out var e) && e.Strong == null)
                e.Strong = e.Weak?.Target;
        }

        internal static void DeleteRef(IntPtr handle)
        {
            if (handle != IntPtr.Zero && handles.TryGetValue(handle, out var e) && e.Strong != null && !(e.Strong is JavaClass))
                handles.TryRemove(handle, out _);
        }

        /// <summary>What a handle stands for on the Java side: a peer, a string, an array, a list.</summary>
        public static object Resolve(IntPtr handle) =>
            handle != IntPtr.Zero && handles.TryGetValue(handle, out var e) ? e.Target : null;

        public static IntPtr ClassHandle(string className)
        {
            if (!HasClass(className))
                throw ClassNotFound(className);
            return classes.GetOrAdd(className, n => NewValue(new JavaClass { Name = n }));
        }

        internal static string ClassNameOf(IntPtr classHandle) => (Resolve(classHandle) as JavaClass)?.Name;

        /// <summary>The JNI class name of what a handle stands for.</summary>
        public static string ClassNameOfInstance(IntPtr handle)
        {
            var value = Resolve(handle);
            switch (value)
            {
                case null: return null;
                case string _: return "java/lang/String";
                case JavaClass _: return "java/lang/Class";
                case Array a: return "[" + Descriptor(a.GetType().GetElementType());
                case IJavaPeerable p: return RegisteredName(p.GetType()) ?? p.JniPeerMembers?.JniPeerTypeName ?? "java/lang/Object";
                default: return "java/lang/Object";
            }
        }

        static string Descriptor(Type t) =>
            t == typeof(bool) ? "Z" : t == typeof(sbyte) || t == typeof(byte) ? "B" : t == typeof(char) ? "C" : t == typeof(short) ? "S" :
            t == typeof(int) ? "I" : t == typeof(long) ? "J" : t == typeof(float) ? "F" : t == typeof(double) ? "D" :
            t == typeof(string) ? "Ljava/lang/String;" : "L" + (RegisteredName(t) ?? "java/lang/Object") + ";";

        internal static string RegisteredName(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var name = t.GetCustomAttribute<RegisterAttribute>(false)?.Name;
                if (name != null)
                    return name;
            }
            return null;
        }

        internal static bool IsInstanceOf(IntPtr handle, IntPtr classHandle)
        {
            var className = ClassNameOf(classHandle);
            var value = Resolve(handle);
            if (value == null || className == null)
                return false;
            if (className == "java/lang/Object")
                return true;
            if (value is string)
                return className == "java/lang/String" || className == "java/lang/CharSequence";
            var names = new List<string>();
            for (var t = value.GetType(); t != null; t = t.BaseType)
                names.Add(t.GetCustomAttribute<RegisterAttribute>(false)?.Name);
            names.AddRange(value.GetType().GetInterfaces().Select(i => i.GetCustomAttribute<RegisterAttribute>(false)?.Name));
            return names.Contains(className);
        }

        internal static IntPtr MethodId(IntPtr classHandle, string name, string signature) =>
            NewValue(new JavaMember { ClassName = ClassNameOf(classHandle), Name = name, Signature = signature });

        internal static JavaMember Member(IntPtr id) => Resolve(id) as JavaMember;

        /// <summary>Splits "name.(args)ret" as Java.Interop encodes members.</summary>
        internal static (string Name, string Signature) Split(string encodedMember)
        {
            int dot = encodedMember.IndexOf('.');
            return dot < 0 ? (encodedMember, "") : (encodedMember.Substring(0, dot), encodedMember.Substring(dot + 1));
        }

        /// <summary>Parameter descriptors of a JNI method signature, e.g. "(ILjava/lang/String;)V" gives I, L.</summary>
        internal static List<char> ParameterKinds(string signature)
        {
            var kinds = new List<char>();
            if (string.IsNullOrEmpty(signature) || signature[0] != '(')
                return kinds;
            for (int i = 1; i < signature.Length && signature[i] != ')'; i++)
            {
                char c = signature[i];
                if (c == '[')
                {
                    while (signature[i] == '[')
                        i++;
                    if (signature[i] == 'L')
                        i = signature.IndexOf(';', i);
                    kinds.Add('[');
                }
                else
                {
                    if (c == 'L')
                        i = signature.IndexOf(';', i);
                    kinds.Add(c);
                }
            }
            return kinds;
        }

        internal static unsafe object[] Arguments(string signature, JniArgumentValue* args)
        {
            var kinds = ParameterKinds(signature);
            var values = new object[kinds.Count];
            for (int i = 0; i < kinds.Count; i++)
                values[i] = args == null ? null : args[i].As(kinds[i]);
            return values;
        }

        /// <summary>Records one call and answers it as the device would.</summary>
        internal static object Call(JniCallKind kind, string className, string name, string signature, object self, IntPtr handle, object[] arguments)
        {
            var call = new JniCall
            {
                Kind = kind, ClassName = className, Name = name, Signature = signature, Self = self, Handle = handle,
                Arguments = arguments ?? Array.Empty<object>(),
            };
            lock (calls) calls.Add(call);
            if (className != null && (providers.TryGetValue(className, out var answer) || installed.TryGetValue(className, out answer)))
                return answer(call);
            if (!HasClass(className))
                throw ClassNotFound(className);
            return null;
        }

        internal static object GetField(IntPtr handle, string className, string encodedField, object self)
        {
            var (name, signature) = Split(encodedField);
            var answer = Call(JniCallKind.GetField, className, name, signature, self, handle, null);
            return answer ?? (fields.TryGetValue((handle, encodedField), out var value) ? value : null);
        }

        internal static void SetField(IntPtr handle, string className, string encodedField, object self, object value)
        {
            var (name, signature) = Split(encodedField);
            Call(JniCallKind.SetField, className, name, signature, self, handle, new[] { value });
            fields[(handle, encodedField)] = value;
        }

        /// <summary>Java's default for a return descriptor, converted from a provider's answer.</summary>
        internal static T Result<T>(object answer)
        {
            if (answer == null)
                return default;
            if (answer is T t)
                return t;
            return (T)Convert.ChangeType(answer, typeof(T));
        }

        internal static JniObjectReference ObjectResult(object answer) =>
            new JniObjectReference(JNIEnv.ToLocalJniHandle(answer));
    }
}
