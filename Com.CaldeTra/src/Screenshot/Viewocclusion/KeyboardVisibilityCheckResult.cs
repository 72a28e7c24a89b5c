/*
 * Exposes a Java result object that holds two int fields to managed code, reading and writing
 * those fields through JNI on every access instead of caching them. Instances come either from
 * Java, wrapped through the protected handle constructor, or from managed code through the (int,
 * int) constructor, which creates the Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Caldetra.Screenshot.Viewocclusion
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='KeyboardVisibilityCheckResult']"
	[global::Android.Runtime.Register ("com/caldetra/screenshot/viewocclusion/KeyboardVisibilityCheckResult", DoNotGenerateAcw=true)]
	public partial class KeyboardVisibilityCheckResult : global::Java.Lang.Object {


		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/caldetra/screenshot/viewocclusion/KeyboardVisibilityCheckResult", typeof (KeyboardVisibilityCheckResult));
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance; transfer decides whether the wrapper takes ownership of
		/// the reference.
		/// </summary>
		protected KeyboardVisibilityCheckResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='KeyboardVisibilityCheckResult']/field[@name='a']"
		[Register ("a")]
		public int A {
			get {
				return _members.InstanceFields.GetInt32Value ("a.I", this);
			}
			set {
				_members.InstanceFields.SetValue ("a.I", this, value);
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='KeyboardVisibilityCheckResult']/field[@name='b']"
		[Register ("b")]
		public int B {
			get {
				return _members.InstanceFields.GetInt32Value ("b.I", this);
			}
			set {
				_members.InstanceFields.SetValue ("b.I", this, value);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.caldetra.screenshot.viewocclusion']/class[@name='KeyboardVisibilityCheckResult']/constructor[@name='KeyboardVisibilityCheckResult' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register (".ctor", "(II)V", "")]
		public unsafe KeyboardVisibilityCheckResult (int p0, int p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means this object is already bound to a Java instance, so no
			// second one is created.
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			var __r = _members.InstanceMethods.StartCreateInstance ("(II)V", ((object) this).GetType (), __args);
			// The handle is set between StartCreateInstance and FinishCreateInstance, so the peer
			// is bound before the Java (II)V constructor runs; TransferLocalRef hands the new
			// local reference to this wrapper.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(II)V", this, __args);
		}

	}
}
