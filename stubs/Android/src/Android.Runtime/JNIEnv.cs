// Stand-in for Mono.Android's Android.Runtime.JNIEnv (and JValue): the raw JNI calls made by
// generated Invoker and Implementor classes and by the Android head. Calls go to JavaSide, which
// records them and answers as a device would.
using System.Collections;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] JniArgumentValue value;

        public JValue(bool value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(sbyte value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(char value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(short value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(int value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(long value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(float value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(double value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(IntPtr value) : this() { this.value = new JniArgumentValue(value); }
        public JValue(IJavaObject value) : this() { this.value = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle); }
    }

    public static unsafe class JNIEnv
    {
        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : JavaSide.NewValue(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var target = JavaSide.Resolve(value);
            if ((transfer & (JniHandleOwnership.TransferLocalRef | JniHandleOwnership.TransferGlobalRef)) != 0)
                JavaSide.DeleteRef(value);
            return target?.ToString();
        }

        public static void DeleteLocalRef(IntPtr jobject) => JavaSide.DeleteRef(jobject);

        public static void DeleteGlobalRef(IntPtr jobject) => JavaSide.DeleteRef(jobject);

        /// <summary>
        /// Hands back the same handle instead of a new global reference as JNI does, so in this
        /// stub the original and the copy are one handle; NewLocalRef below does the same.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

        public static IntPtr NewLocalRef(IntPtr jobject) => jobject;

        /// <summary>A handle for a managed value as Java sees it: a peer's own handle, or a new
        /// Java-only string, array or list.</summary>
        public static IntPtr ToLocalJniHandle(object value)
        {
            switch (value)
            {
                case null: return IntPtr.Zero;
                case IJavaObject o: return o.Handle;
                case string s: return NewString(s);
                case Array a: return JavaSide.NewValue(a.Clone());
                case IList l: return JavaList.ToLocalJniHandle(l);
                default: throw new NotSupportedException($"No Java value for {value.GetType()}.");
            }
        }

        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] parameters)
        {
            fixed (JValue* p = parameters)
                return new JniPeerMembers(jniClassName, typeof(Java.Lang.Object)).InstanceMethods
                    .StartCreateInstance(signature, typeof(Java.Lang.Object), (JniArgumentValue*)p).Handle;
        }

        public static IntPtr StartCreateInstance(Type type, string signature, params JValue[] parameters) =>
            StartCreateInstance(JavaSide.RegisteredName(type) ?? "java/lang/Object", signature, parameters);

        /// <summary>
        /// Does nothing in this stub; in Mono.Android this is the step that runs the Java
        /// constructor named by signature on the instance StartCreateInstance allocated.
        /// </summary>
        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] parameters)
        {
        }

        public static IntPtr FindClass(string classname) => JavaSide.ClassHandle(classname.Replace('.', '/'));

        public static IntPtr FindClass(Type type) => FindClass(JavaSide.RegisteredName(type) ?? "java/lang/Object");

        public static IntPtr GetObjectClass(IntPtr jobject) => JavaSide.ClassHandle(JavaSide.ClassNameOfInstance(jobject) ?? "java/lang/Object");

        public static string GetClassNameFromInstance(IntPtr jobject) => JavaSide.ClassNameOfInstance(jobject);

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => JavaSide.IsInstanceOf(obj, clazz);

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => JavaSide.MethodId(kls, name, signature);

        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature) => JavaSide.MethodId(kls, name, signature);

        /// <summary>
        /// In this stub, field ids come from the same lookup as method ids, whereas JNI keeps
        /// jfieldID separate from jmethodID.
        /// </summary>
        public static IntPtr GetFieldID(IntPtr kls, string name, string signature) => JavaSide.MethodId(kls, name, signature);

        static object Call(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            var member = JavaSide.Member(jmethod);
            return JavaSide.Call(JniCallKind.Instance, member?.ClassName ?? JavaSide.ClassNameOfInstance(jobject), member?.Name, member?.Signature,
                JavaSide.Resolve(jobject), jobject, JavaSide.Arguments(member?.Signature, (JniArgumentValue*)parms));
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms);
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaSide.Result<bool>(Call(jobject, jmethod, parms));
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaSide.Result<int>(Call(jobject, jmethod, parms));
        public static long CallLongMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaSide.Result<long>(Call(jobject, jmethod, parms));
        public static float CallFloatMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaSide.Result<float>(Call(jobject, jmethod, parms));
        /// <summary>
        /// For a Java peer this returns the peer's own handle, where JNI's CallObjectMethod returns
        /// a new local reference that the caller owns.
        /// </summary>
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => ToLocalJniHandle(Call(jobject, jmethod, parms));

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, jmethod, null);
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => JavaSide.Result<bool>(Call(jobject, jmethod, null));
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => JavaSide.Result<int>(Call(jobject, jmethod, null));
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => ToLocalJniHandle(Call(jobject, jmethod, null));

        static void Set(IntPtr jobject, IntPtr jfieldID, object value)
        {
            var member = JavaSide.Member(jfieldID);
            JavaSide.SetField(jobject, member?.ClassName, member?.Name + "." + member?.Signature, JavaSide.Resolve(jobject), value);
        }

        public static void SetField(IntPtr jobject, IntPtr jfieldID, int val) => Set(jobject, jfieldID, val);
        public static void SetField(IntPtr jobject, IntPtr jfieldID, bool val) => Set(jobject, jfieldID, val);
        public static void SetField(IntPtr jobject, IntPtr jfieldID, long val) => Set(jobject, jfieldID, val);
        public static void SetField(IntPtr jobject, IntPtr jfieldID, float val) => Set(jobject, jfieldID, val);
        public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val) => Set(jobject, jfieldID, JavaSide.Resolve(val));

        public static IntPtr NewArray<T>(T[] array) => array == null ? IntPtr.Zero : JavaSide.NewValue(array.Clone());

        public static IntPtr NewArray(Array array, Type elementType) => array == null ? IntPtr.Zero : JavaSide.NewValue(array.Clone());

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var array = JavaSide.Resolve(array_ptr) as Array;
            if ((transfer & (JniHandleOwnership.TransferLocalRef | JniHandleOwnership.TransferGlobalRef)) != 0)
                JavaSide.DeleteRef(array_ptr);
            if (array == null)
                return null;
            var result = Array.CreateInstance(element_type ?? array.GetType().GetElementType(), array.Length);
            Array.Copy(array, result, array.Length);
            return result;
        }

        public static T[] GetArray<T>(IntPtr array_ptr) => (T[])GetArray(array_ptr, JniHandleOwnership.DoNotTransfer, typeof(T));

        /// <summary>Java array to managed array.</summary>
        public static void CopyArray<T>(IntPtr src, T[] dest)
        {
            if (JavaSide.Resolve(src) is Array array && dest != null)
                Array.Copy(array, dest, Math.Min(array.Length, dest.Length));
        }

        /// <summary>Managed array to Java array.</summary>
        public static void CopyArray<T>(T[] src, IntPtr dest)
        {
            if (JavaSide.Resolve(dest) is Array array && src != null)
                Array.Copy(src, array, Math.Min(array.Length, src.Length));
        }

        public static int GetArrayLength(IntPtr array_ptr) => (JavaSide.Resolve(array_ptr) as Array)?.Length ?? 0;
    }
}
