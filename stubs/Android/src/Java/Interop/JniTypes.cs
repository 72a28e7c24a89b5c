// Stand-in for Java.Interop's value types and peer interface (JniObjectReference, JniArgumentValue,
// IJavaPeerable, JniType, ExportAttribute) and Mono.Android's Java.Interop.TypeManager, as the
// generated bindings and the Android head call them.
using System.Runtime.InteropServices;

namespace Java.Interop
{
    public enum JniObjectReferenceType
    {
        Invalid = 0,
        Local = 1,
        Global = 2,
        WeakGlobal = 3,
    }

    public struct JniObjectReference
    {
        public IntPtr Handle { get; }
        public JniObjectReferenceType Type { get; }
        public bool IsValid => Handle != IntPtr.Zero;

        public JniObjectReference(IntPtr handle, JniObjectReferenceType type = JniObjectReferenceType.Invalid)
        {
            Handle = handle;
            Type = handle == IntPtr.Zero ? JniObjectReferenceType.Invalid : type == JniObjectReferenceType.Invalid ? JniObjectReferenceType.Local : type;
        }
    }

    /// <summary>One JNI argument (the jvalue union); the stand-in reads it back by its descriptor.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] bool z;
        [FieldOffset(0)] sbyte b;
        [FieldOffset(0)] char c;
        [FieldOffset(0)] short s;
        [FieldOffset(0)] int i;
        [FieldOffset(0)] long j;
        [FieldOffset(0)] float f;
        [FieldOffset(0)] double d;
        [FieldOffset(0)] IntPtr l;

        public JniArgumentValue(bool value) : this() { z = value; }
        public JniArgumentValue(sbyte value) : this() { b = value; }
        public JniArgumentValue(char value) : this() { c = value; }
        public JniArgumentValue(short value) : this() { s = value; }
        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(long value) : this() { j = value; }
        public JniArgumentValue(float value) : this() { f = value; }
        public JniArgumentValue(double value) : this() { d = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }
        public JniArgumentValue(JniObjectReference value) : this() { l = value.Handle; }
        public JniArgumentValue(IJavaPeerable value) : this() { l = value == null ? IntPtr.Zero : value.PeerReference.Handle; }

        /// <summary>The argument as a managed value for descriptor kind (Z B C S I J F D, L or [ for references).</summary>
        public object As(char kind) => kind switch
        {
            'Z' => z,
            'B' => b,
            'C' => c,
            'S' => s,
            'I' => i,
            'J' => j,
            'F' => f,
            'D' => d,
            _ => JavaSide.Resolve(l),
        };
    }

    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    /// <summary>A Java class as a handle; looking up a class the device lacks throws ClassNotFoundException.</summary>
    public sealed class JniType
    {
        public string Name { get; }
        public JniObjectReference PeerReference { get; }

        public JniType(string classname)
        {
            Name = classname;
            PeerReference = new JniObjectReference(JavaSide.ClassHandle(classname), JniObjectReferenceType.Global);
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string SuperArgumentsString { get; set; }
        public Type[] Throws { get; set; }
    }

    /// <summary>Maps Java packages to the managed types of a binding, as __TypeRegistrations registers them.</summary>
    public static class TypeManager
    {
        static readonly List<(string Package, Converter<string, Type> Lookup)> packages = new List<(string, Converter<string, Type>)>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
                for (int i = 0; i < packages.Length; i++)
                    TypeManager.packages.Add((packages[i], lookups[i]));
        }

        /// <summary>The managed type name that a "java/Name:Managed.Name" table gives a Java class, or null.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            var prefix = javaType + ":";
            var entry = mappings?.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal));
            return entry?.Substring(prefix.Length).Replace('/', '+');
        }

        /// <summary>The managed type registered for a Java class name, or null.</summary>
        public static Type GetJavaToManagedType(string className)
        {
            int slash = className.LastIndexOf('/');
            string package = slash < 0 ? "" : className.Substring(0, slash);
            lock (packages)
                return packages.Where(p => p.Package == package).Select(p => p.Lookup(className)).FirstOrDefault(t => t != null);
        }
    }
}
