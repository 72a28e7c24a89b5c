/*
 * Wraps a Java OpenGL frame filter built from vertex and fragment shader source, an array of
 * ShaderParameter and, optionally, a Transform, and implements IGlFrameRenderFilter. Init,
 * InitInputFrameTexture, SetVpMatrix, Apply and Release each call the Java method of the same
 * name. When Java calls one of these on an object backed by a .NET subclass, the matching n_*
 * handler forwards the call to the managed override. Array arguments are copied into a Java array
 * before the call and copied back afterwards, so writes made on either side reach the caller's
 * array. The default shaders pass the transformed texture coordinate to a fragment stage that
 * samples an external OES texture.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL
{
    [Register("com/solrolin/android/litr/filter/video/gl/VideoFrameRenderFilter", DoNotGenerateAcw = true)]
    public class VideoFrameRenderFilter : global::Java.Lang.Object, global::Xam.Plugin.SolroLin.LiTr.Filter.IGlFrameRenderFilter
    {


        internal new static IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        protected VideoFrameRenderFilter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Binds the Java class path to this type; every field id, method id and constructor lookup
        /// in the class goes through it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/solrolin/android/litr/filter/video/gl/VideoFrameRenderFilter", typeof(VideoFrameRenderFilter));

        // Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl']/class[@name='VideoFrameRenderFilter']/field[@name='DEFAULT_FRAGMENT_SHADER']"
        [Register("DEFAULT_FRAGMENT_SHADER")]
        protected const string DefaultFragmentShader = "#extension GL_OES_EGL_image_external : require\nprecision mediump float;\nvarying vec2 vTextureCoord;\nuniform samplerExternalOES sTexture;\nvoid main()\n{\ngl_FragColor = texture2D(sTexture, vTextureCoord);\n}";
        // Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl']/class[@name='VideoFrameRenderFilter']/field[@name='DEFAULT_VERTEX_SHADER']"
        [Register("DEFAULT_VERTEX_SHADER")]
        protected const string DefaultVertexShader = "uniform mat4 uMVPMatrix;\nuniform mat4 uSTMatrix;\nattribute vec4 aPosition;\nattribute vec4 aTextureCoord;\nvarying vec2 vTextureCoord;\nvoid main()\n{\ngl_Position = uMVPMatrix * aPosition;\nvTextureCoord = (uSTMatrix * aTextureCoord).xy;\n}";

        /// <summary>
        /// The two shader strings become Java strings and shaderParameters becomes a Java array of
        /// ShaderParameter references; all three are passed in signature order.
        /// </summary>
        [Register(".ctor", "(Ljava/lang/String;Ljava/lang/String;[Lcom/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter;)V", "")]
        protected unsafe VideoFrameRenderFilter(string vertexShader, string fragmentShader, global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter[] shaderParameters) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Skips creation when a Java object is already attached to this instance.
            if (Handle != IntPtr.Zero)
                return;

            IntPtr native_vertexShader = JNIEnv.NewString(vertexShader);
            IntPtr native_fragmentShader = JNIEnv.NewString(fragmentShader);
            // The finally block only copies back and deletes this array when shaderParameters is
            // non-null, so a null array is passed to Java as a null reference.
            IntPtr native_shaderParameters = JNIEnv.NewArray(shaderParameters);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_vertexShader);
                __args[1] = new JniArgumentValue(native_fragmentShader);
                __args[2] = new JniArgumentValue(native_shaderParameters);
                JniObjectReference o;
                o = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/String;Ljava/lang/String;[Lcom/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter;)V", GetType(), __args);
                SetHandle(o.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Ljava/lang/String;Ljava/lang/String;[Lcom/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter;)V", this, __args);
            }
            finally
            {
                // The shader-string local references are deleted whether or not construction
                // succeeded; the strings are only needed during the call.
                JNIEnv.DeleteLocalRef(native_vertexShader);
                JNIEnv.DeleteLocalRef(native_fragmentShader);
                if (shaderParameters != null)
                {
                    // Copies the Java array's elements back into shaderParameters, so any element
                    // the Java constructor replaced also shows up in the managed array.
                    JNIEnv.CopyArray(native_shaderParameters, shaderParameters);
                    JNIEnv.DeleteLocalRef(native_shaderParameters);
                }
                // Keeps the managed array and its elements reachable until the Java call and the
                // copy-back are done.
                GC.KeepAlive(shaderParameters);
            }
        }

        /// <summary>
        /// Same as the three-argument constructor, but adds a Transform as the fourth JNI argument.
        /// </summary>
        [Register(".ctor", "(Ljava/lang/String;Ljava/lang/String;[Lcom/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter;Lcom/solrolin/android/litr/filter/Transform;)V", "")]
        protected unsafe VideoFrameRenderFilter(string vertexShader, string fragmentShader, global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter[] shaderParameters, global::Xam.Plugin.SolroLin.LiTr.Filter.Transform transform) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            IntPtr native_vertexShader = JNIEnv.NewString(vertexShader);
            IntPtr native_fragmentShader = JNIEnv.NewString(fragmentShader);
            IntPtr native_shaderParameters = JNIEnv.NewArray(shaderParameters);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[4];
                __args[0] = new JniArgumentValue(native_vertexShader);
                __args[1] = new JniArgumentValue(native_fragmentShader);
                __args[2] = new JniArgumentValue(native_shaderParameters);
                // A null transform becomes a null Java reference instead of throwing.
                __args[3] = new JniArgumentValue((transform == null) ? IntPtr.Zero : ((global::Java.Lang.Object)transform).Handle);
                JniObjectReference o;
                o = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/String;Ljava/lang/String;[Lcom/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter;Lcom/solrolin/android/litr/filter/Transform;)V", GetType(), __args);
                SetHandle(o.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Ljava/lang/String;Ljava/lang/String;[Lcom/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter;Lcom/solrolin/android/litr/filter/Transform;)V", this, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_vertexShader);
                JNIEnv.DeleteLocalRef(native_fragmentShader);
                if (shaderParameters != null)
                {
                    JNIEnv.CopyArray(native_shaderParameters, shaderParameters);
                    JNIEnv.DeleteLocalRef(native_shaderParameters);
                }
                GC.KeepAlive(shaderParameters);
                // Keeps transform reachable until the call has used its handle.
                GC.KeepAlive(transform);
            }
        }

        /// <summary>
        /// Caches the delegate for Java's apply(long); it is created on the first request and
        /// reused afterwards.
        /// </summary>
        static Delegate cb_apply_J;
#pragma warning disable 0169
        static Delegate GetApply_JHandler()
        {
            if (cb_apply_J == null)
                cb_apply_J = JNINativeWrapper.CreateDelegate((_JniMarshal_PPJ_V)n_Apply_J);
            return cb_apply_J;
        }

        /// <summary>
        /// Entry point when Java calls apply(long); presentationTimeNs arrives as a Java long and
        /// is passed unchanged to the managed Apply.
        /// </summary>
        static void n_Apply_J(IntPtr jnienv, IntPtr native__this, long presentationTimeNs)
        {
            global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Apply(presentationTimeNs);
        }
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl']/class[@name='VideoFrameRenderFilter']/method[@name='apply' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("apply", "(J)V", "GetApply_JHandler")]
		public virtual unsafe void Apply (long presentationTimeNs)
		{
			// Forwards presentationTimeNs to the Java apply(J) on this object.
			const string __id = "apply.(J)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (presentationTimeNs);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for Java's init().
		/// </summary>
		static Delegate cb_init;
#pragma warning disable 0169
		static Delegate GetInitHandler ()
		{
			if (cb_init == null)
				cb_init = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Init);
			return cb_init;
		}

		/// <summary>
		/// Entry point when Java calls init(); it finds the managed peer without taking ownership
		/// of the reference and runs its Init.
		/// </summary>
		static void n_Init (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Init ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl']/class[@name='VideoFrameRenderFilter']/method[@name='init' and count(parameter)=0]"
		[Register ("init", "()V", "GetInitHandler")]
		public virtual unsafe void Init ()
		{
			// Calls the Java init() with no arguments, so __args is null.
			const string __id = "init.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for Java's initInputFrameTexture(int, float[]).
		/// </summary>
		static Delegate cb_initInputFrameTexture_IarrayF;
#pragma warning disable 0169
		static Delegate GetInitInputFrameTexture_IarrayFHandler ()
		{
			if (cb_initInputFrameTexture_IarrayF == null)
				cb_initInputFrameTexture_IarrayF = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_V) n_InitInputFrameTexture_IarrayF);
			return cb_initInputFrameTexture_IarrayF;
		}

		/// <summary>
		/// Entry point from Java. The Java float[] is copied into a new managed array while the
		/// caller keeps its reference (DoNotTransfer), and the override is called. The managed
		/// values are then written back, so Java sees any change the override made. A null Java
		/// array gives null, and the write-back is skipped.
		/// </summary>
		static void n_InitInputFrameTexture_IarrayF (IntPtr jnienv, IntPtr native__this, int textureHandle, IntPtr native_transformMatrix)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			float[] transformMatrix = (float[]) JNIEnv.GetArray (native_transformMatrix, JniHandleOwnership.DoNotTransfer, typeof (float));
			__this.InitInputFrameTexture (textureHandle, transformMatrix);
			if (transformMatrix != null)
				JNIEnv.CopyArray (transformMatrix, native_transformMatrix);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl']/class[@name='VideoFrameRenderFilter']/method[@name='initInputFrameTexture' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='float[]']]"
		[Register ("initInputFrameTexture", "(I[F)V", "GetInitInputFrameTexture_IarrayFHandler")]
		public virtual unsafe void InitInputFrameTexture (int textureHandle, float[] transformMatrix)
		{
			const string __id = "initInputFrameTexture.(I[F)V";

			// Copies transformMatrix into a new Java float[] for the call; after Java returns, the
			// finally block copies the values back and frees the local reference.
			IntPtr native_transformMatrix = JNIEnv.NewArray (transformMatrix);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (textureHandle);
				__args [1] = new JniArgumentValue (native_transformMatrix);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Without this copy-back, writes that Java makes into the matrix would be lost,
				// because Java only worked on its own copy. The null check matches the case where
				// no Java array was created.
				if (transformMatrix != null) {
					JNIEnv.CopyArray (native_transformMatrix, transformMatrix);
					JNIEnv.DeleteLocalRef (native_transformMatrix);
				}
				GC.KeepAlive (transformMatrix);
			}
		}

		/// <summary>
		/// Caches the delegate for Java's release().
		/// </summary>
		static Delegate cb_release;
#pragma warning disable 0169
		static Delegate GetReleaseHandler ()
		{
			if (cb_release == null)
				cb_release = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Release);
			return cb_release;
		}

		/// <summary>
		/// Entry point when Java calls release(); it runs the managed Release on the peer object.
		/// </summary>
		static void n_Release (IntPtr jnienv, IntPtr native__this)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Release ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl']/class[@name='VideoFrameRenderFilter']/method[@name='release' and count(parameter)=0]"
		[Register ("release", "()V", "GetReleaseHandler")]
		public virtual unsafe void Release ()
		{
			// Calls the Java release() with no arguments.
			const string __id = "release.()V";
			try {
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Caches the delegate for Java's setVpMatrix(float[], int).
		/// </summary>
		static Delegate cb_setVpMatrix_arrayFI;
#pragma warning disable 0169
		static Delegate GetSetVpMatrix_arrayFIHandler ()
		{
			if (cb_setVpMatrix_arrayFI == null)
				cb_setVpMatrix_arrayFI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SetVpMatrix_arrayFI);
			return cb_setVpMatrix_arrayFI;
		}

		/// <summary>
		/// Entry point from Java. vpMatrix is copied into a managed array, and vpMatrixOffset is
		/// passed through unchanged. After the override returns, the values are copied back into
		/// the Java array unless the array is null.
		/// </summary>
		static void n_SetVpMatrix_arrayFI (IntPtr jnienv, IntPtr native__this, IntPtr native_vpMatrix, int vpMatrixOffset)
		{
			global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter __this = global::Java.Lang.Object.GetObject<global::Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			float[] vpMatrix = (float[]) JNIEnv.GetArray (native_vpMatrix, JniHandleOwnership.DoNotTransfer, typeof (float));
			__this.SetVpMatrix (vpMatrix, vpMatrixOffset);
			if (vpMatrix != null)
				JNIEnv.CopyArray (vpMatrix, native_vpMatrix);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl']/class[@name='VideoFrameRenderFilter']/method[@name='setVpMatrix' and count(parameter)=2 and parameter[1][@type='float[]'] and parameter[2][@type='int']]"
		[Register ("setVpMatrix", "([FI)V", "GetSetVpMatrix_arrayFIHandler")]
		public virtual unsafe void SetVpMatrix (float[] vpMatrix, int vpMatrixOffset)
		{
			// The id joins the Java method name with its signature "([FI)V": a float array
			// followed by an int.
			const string __id = "setVpMatrix.([FI)V";

			// The Java copy of vpMatrix exists only for this call; the finally block writes its
			// values back to vpMatrix and then deletes it.
			IntPtr native_vpMatrix = JNIEnv.NewArray (vpMatrix);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_vpMatrix);
				__args [1] = new JniArgumentValue (vpMatrixOffset);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				if (vpMatrix != null) {
					JNIEnv.CopyArray (native_vpMatrix, vpMatrix);
					JNIEnv.DeleteLocalRef (native_vpMatrix);
				}
				// Keeps vpMatrix reachable until both the Java call and the copy-back have
				// finished.
				GC.KeepAlive (vpMatrix);
			}
		}

	}
}
