using System;
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Model {
	/// <summary>
	/// One occlusion rule (bound from the Java interface CaldeTraOcclusion) that the occlusion
	/// repository applies, looks up per screen and removes.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/model/CaldeTraOcclusion", "", "Com.Caldetra.Screenshot.Model.IUXCamOcclusionInvoker")]
	public interface IUXCamOcclusion : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
	}
}
