// Stand-in for Java.Interop's JniPeerMembers (with its InstanceMethods, StaticMethods, InstanceFields
// and StaticFields): the per-class member table through which generated bindings reach Java. Every
// call goes to JavaSide, which records it and answers as the device would.
namespace Java.Interop
{
    public class JniPeerMembers
    {
        JniType jniPeerType;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface = false)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType => jniPeerType ??= new JniType(JniPeerTypeName);
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticFields StaticFields { get; }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            /// <summary>
            /// Java.Interop may only allocate the object here and run the constructor in
            /// FinishCreateInstance. This stub records the constructor at once under this table's
            /// class, ignores declaringType, and returns a fresh handle that is bound to no peer.
            /// </summary>
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                var handle = JavaSide.NewHandle();
                JavaSide.Call(JniCallKind.Constructor, members.JniPeerTypeName, "<init>", constructorSignature, null, handle,
                    JavaSide.Arguments(constructorSignature, parameters));
                return new JniObjectReference(handle);
            }

            /// <summary>
            /// This method is empty in the stub, because StartCreateInstance has already recorded
            /// the constructor.
            /// </summary>
            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
            }

            /// <summary>
            /// A null self goes through with a zero handle, where Java.Interop throws
            /// ArgumentNullException. A disposed peer is not rejected either.
            /// </summary>
            object Invoke(JniCallKind kind, string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                var (name, signature) = JavaSide.Split(encodedMember);
                return JavaSide.Call(kind, members.JniPeerTypeName, name, signature, self, self?.PeerReference.Handle ?? IntPtr.Zero,
                    JavaSide.Arguments(signature, parameters));
            }

            public void InvokeVirtualVoidMethod(string m, IJavaPeerable self, JniArgumentValue* p) => Invoke(JniCallKind.Instance, m, self, p);
            /// <summary>
            /// No Java code runs. Unless Provide or Install answers for the class, each typed
            /// invoke returns false, zero or a null reference, and a class outside the platform
            /// packages throws ClassNotFoundException.
            /// </summary>
            public bool InvokeVirtualBooleanMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<bool>(Invoke(JniCallKind.Instance, m, self, p));
            public sbyte InvokeVirtualSByteMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<sbyte>(Invoke(JniCallKind.Instance, m, self, p));
            public char InvokeVirtualCharMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<char>(Invoke(JniCallKind.Instance, m, self, p));
            public short InvokeVirtualInt16Method(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<short>(Invoke(JniCallKind.Instance, m, self, p));
            public int InvokeVirtualInt32Method(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<int>(Invoke(JniCallKind.Instance, m, self, p));
            public long InvokeVirtualInt64Method(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<long>(Invoke(JniCallKind.Instance, m, self, p));
            public float InvokeVirtualSingleMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<float>(Invoke(JniCallKind.Instance, m, self, p));
            public double InvokeVirtualDoubleMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<double>(Invoke(JniCallKind.Instance, m, self, p));
            public JniObjectReference InvokeVirtualObjectMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.ObjectResult(Invoke(JniCallKind.Instance, m, self, p));

            public void InvokeNonvirtualVoidMethod(string m, IJavaPeerable self, JniArgumentValue* p) => Invoke(JniCallKind.Nonvirtual, m, self, p);
            public bool InvokeNonvirtualBooleanMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<bool>(Invoke(JniCallKind.Nonvirtual, m, self, p));
            public int InvokeNonvirtualInt32Method(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<int>(Invoke(JniCallKind.Nonvirtual, m, self, p));
            public long InvokeNonvirtualInt64Method(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<long>(Invoke(JniCallKind.Nonvirtual, m, self, p));
            public float InvokeNonvirtualSingleMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<float>(Invoke(JniCallKind.Nonvirtual, m, self, p));
            public JniObjectReference InvokeNonvirtualObjectMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.ObjectResult(Invoke(JniCallKind.Nonvirtual, m, self, p));

            public void InvokeAbstractVoidMethod(string m, IJavaPeerable self, JniArgumentValue* p) => Invoke(JniCallKind.Instance, m, self, p);
            public bool InvokeAbstractBooleanMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<bool>(Invoke(JniCallKind.Instance, m, self, p));
            public int InvokeAbstractInt32Method(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<int>(Invoke(JniCallKind.Instance, m, self, p));
            public long InvokeAbstractInt64Method(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<long>(Invoke(JniCallKind.Instance, m, self, p));
            public float InvokeAbstractSingleMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.Result<float>(Invoke(JniCallKind.Instance, m, self, p));
            public JniObjectReference InvokeAbstractObjectMethod(string m, IJavaPeerable self, JniArgumentValue* p) => JavaSide.ObjectResult(Invoke(JniCallKind.Instance, m, self, p));
        }

        public sealed unsafe class JniStaticMethods
        {
            readonly JniPeerMembers members;

            internal JniStaticMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            object Invoke(string encodedMember, JniArgumentValue* parameters)
            {
                var (name, signature) = JavaSide.Split(encodedMember);
                return JavaSide.Call(JniCallKind.Static, members.JniPeerTypeName, name, signature, null, IntPtr.Zero,
                    JavaSide.Arguments(signature, parameters));
            }

            public void InvokeVoidMethod(string m, JniArgumentValue* p) => Invoke(m, p);
            public bool InvokeBooleanMethod(string m, JniArgumentValue* p) => JavaSide.Result<bool>(Invoke(m, p));
            public int InvokeInt32Method(string m, JniArgumentValue* p) => JavaSide.Result<int>(Invoke(m, p));
            public long InvokeInt64Method(string m, JniArgumentValue* p) => JavaSide.Result<long>(Invoke(m, p));
            public float InvokeSingleMethod(string m, JniArgumentValue* p) => JavaSide.Result<float>(Invoke(m, p));
            public double InvokeDoubleMethod(string m, JniArgumentValue* p) => JavaSide.Result<double>(Invoke(m, p));
            public JniObjectReference InvokeObjectMethod(string m, JniArgumentValue* p) => JavaSide.ObjectResult(Invoke(m, p));
        }

        public sealed class JniInstanceFields
        {
            readonly JniPeerMembers members;

            internal JniInstanceFields(JniPeerMembers members)
            {
                this.members = members;
            }

            /// <summary>
            /// A read gives the provider's answer if there is one. Otherwise it gives the last
            /// value SetValue stored for this handle and field, or else the type's default. No real
            /// field is read.
            /// </summary>
            object Get(string f, IJavaPeerable self) => JavaSide.GetField(self.PeerReference.Handle, members.JniPeerTypeName, f, self);
            void Set(string f, IJavaPeerable self, object value) => JavaSide.SetField(self.PeerReference.Handle, members.JniPeerTypeName, f, self, value);

            public bool GetBooleanValue(string f, IJavaPeerable self) => JavaSide.Result<bool>(Get(f, self));
            public int GetInt32Value(string f, IJavaPeerable self) => JavaSide.Result<int>(Get(f, self));
            public long GetInt64Value(string f, IJavaPeerable self) => JavaSide.Result<long>(Get(f, self));
            public float GetSingleValue(string f, IJavaPeerable self) => JavaSide.Result<float>(Get(f, self));
            public double GetDoubleValue(string f, IJavaPeerable self) => JavaSide.Result<double>(Get(f, self));
            public JniObjectReference GetObjectValue(string f, IJavaPeerable self) => JavaSide.ObjectResult(Get(f, self));

            public void SetValue(string f, IJavaPeerable self, bool value) => Set(f, self, value);
            public void SetValue(string f, IJavaPeerable self, int value) => Set(f, self, value);
            public void SetValue(string f, IJavaPeerable self, long value) => Set(f, self, value);
            public void SetValue(string f, IJavaPeerable self, float value) => Set(f, self, value);
            public void SetValue(string f, IJavaPeerable self, double value) => Set(f, self, value);
            public void SetValue(string f, IJavaPeerable self, JniObjectReference value) => Set(f, self, JavaSide.Resolve(value.Handle));
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members)
            {
                this.members = members;
            }

            /// <summary>
            /// Static values are stored under a zero handle and keyed only by the encoded field. So
            /// a static field with the same encoded name in another class reads back the same
            /// stored value.
            /// </summary>
            object Get(string f) => JavaSide.GetField(IntPtr.Zero, members.JniPeerTypeName, f, null);
            void Set(string f, object value) => JavaSide.SetField(IntPtr.Zero, members.JniPeerTypeName, f, null, value);

            public bool GetBooleanValue(string f) => JavaSide.Result<bool>(Get(f));
            public int GetInt32Value(string f) => JavaSide.Result<int>(Get(f));
            public long GetInt64Value(string f) => JavaSide.Result<long>(Get(f));
            public JniObjectReference GetObjectValue(string f) => JavaSide.ObjectResult(Get(f));

            public void SetValue(string f, bool value) => Set(f, value);
            public void SetValue(string f, int value) => Set(f, value);
            public void SetValue(string f, long value) => Set(f, value);
            public void SetValue(string f, JniObjectReference value) => Set(f, JavaSide.Resolve(value.Handle));
        }
    }
}
