/*
 * Exposes a Java class that holds vertex shader source; a no-argument constructor creates the Java
 * object over JNI, and _members supplies the class handle and managed type. Its constant
 * ThreeXThreeTextureSamplingVertexShader is GLSL that multiplies aPosition by uMVPMatrix and
 * transforms aTextureCoord by uSTMatrix. It then builds eight neighbouring texture coordinates by
 * adding or subtracting texelWidth and texelHeight. For example, with texelWidth 0.001 and a
 * coordinate of (0.5, 0.5), leftTextureCoordinate is (0.499, 0.5). topRightTextureCoordinate adds
 * (texelWidth, -texelHeight), so "top" means a smaller y.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Shader
{
    [Register("com/solrolin/android/litr/filter/video/gl/shader/VertexShader", DoNotGenerateAcw = true)]
    public class VertexShader : global::Java.Lang.Object
    {
        /// <summary>
        /// Returns the JNI class handle for this Java type and hides the member of the same name on
        /// Java.Lang.Object.
        /// </summary>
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

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object; transfer says who
        /// owns the JNI reference.
        /// </summary>
        protected VertexShader(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Binds the Java class path to this managed type; class_ref, ThresholdClass and
        /// ThresholdType all read from it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/solrolin/android/litr/filter/video/gl/shader/VertexShader", typeof(VertexShader));

        // Metadata.xml XPath field reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.shader']/class[@name='VertexShader']/field[@name='THREE_X_THREE_TEXTURE_SAMPLING_VERTEX_SHADER']"
        [Register("THREE_X_THREE_TEXTURE_SAMPLING_VERTEX_SHADER")]
        public const string ThreeXThreeTextureSamplingVertexShader = "uniform mat4 uMVPMatrix;\nuniform mat4 uSTMatrix;\nattribute vec4 aPosition;\nattribute vec4 aTextureCoord;\nuniform highp float texelWidth;\nuniform highp float texelHeight;\nvarying highp vec2 textureCoordinate;\nvarying highp vec2 leftTextureCoordinate;\nvarying highp vec2 rightTextureCoordinate;\nvarying highp vec2 topTextureCoordinate;\nvarying highp vec2 topLeftTextureCoordinate;\nvarying highp vec2 topRightTextureCoordinate;\nvarying highp vec2 bottomTextureCoordinate;\nvarying highp vec2 bottomLeftTextureCoordinate;\nvarying highp vec2 bottomRightTextureCoordinate;\nvoid main()\n{\ngl_Position = uMVPMatrix * aPosition;\nvec2 widthStep = vec2(texelWidth, 0.0);\nvec2 heightStep = vec2(0.0, texelHeight);\nvec2 widthHeightStep = vec2(texelWidth, texelHeight);\nvec2 widthNegativeHeightStep = vec2(texelWidth, -texelHeight);\ntextureCoordinate = (uSTMatrix * aTextureCoord).xy;\nleftTextureCoordinate = textureCoordinate - widthStep;\nrightTextureCoordinate = textureCoordinate + widthStep;\ntopTextureCoordinate = textureCoordinate - heightStep;\ntopLeftTextureCoordinate = textureCoordinate - widthHeightStep;\ntopRightTextureCoordinate = textureCoordinate + widthNegativeHeightStep;\nbottomTextureCoordinate = textureCoordinate + heightStep;\nbottomLeftTextureCoordinate = textureCoordinate - widthNegativeHeightStep;\nbottomRightTextureCoordinate = textureCoordinate + widthHeightStep;\n}";

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solrolin.android.litr.filter.video.gl.shader']/class[@name='VertexShader']/constructor[@name='VertexShader' and count(parameter)=0]"
		[Register(".ctor", "()V", "")]
		public unsafe VertexShader() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a Java object is already attached, so no second instance is
			// created.
			if (Handle != IntPtr.Zero)
				return;

		    try
		    {
		        JniObjectReference o;
		        // The Java object is created for GetType(), so a managed subclass gets its own
		        // Java type. SetHandle takes the local reference before FinishCreateInstance runs
		        // the "()V" constructor.
		        o = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
		        SetHandle(o.Handle, JniHandleOwnership.TransferLocalRef);
		        _members.InstanceMethods.FinishCreateInstance("()V", this, null);
		    }
		    finally
		    {
		    }
		}
    }
}
