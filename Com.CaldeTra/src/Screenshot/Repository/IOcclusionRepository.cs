/*
 * Declares the managed side of the Java interface
 * com/caldetra/screenshot/repository/OcclusionRepository, so C# code can call a Java
 * implementation through the invoker named in the type attribute, and a C# class can implement it
 * for Java callers. Occlusion rules come in through paired backend and SDK apply methods and go
 * out through matching remove methods. Lookups take a screen name string and return the rule, the
 * all-text-fields rule or a yes/no answer. Each Register attribute pairs a Java method name and
 * JNI descriptor with a connector naming a handler getter on the invoker in the CaldeTra assembly.
 */
using System;
using Android.Runtime;

namespace Com.Caldetra.Screenshot.Repository {
	/// <summary>
	/// The first argument is the JNI class path the runtime resolves, and the third names the
	/// managed invoker used to wrap Java-created instances.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/screenshot/repository/OcclusionRepository", "", "Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker")]
	public interface IOcclusionRepository : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		/// <summary>
		/// Backend and SDK rules come through separate entry points, so removing one source's rule
		/// goes through that source's method; the JNI signature takes CaldeTraOcclusion even though
		/// the managed type is IUXCamOcclusion.
		/// </summary>
		[Register ("applyOcclusionFromBackend", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V", "GetApplyOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		void ApplyOcclusionFromBackend (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion);
		/// <summary>
		/// Has the same descriptor as the backend variant, so only the Java method name tells the
		/// two apart.
		/// </summary>
		[Register ("applyOcclusionFromSDK", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V", "GetApplyOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		void ApplyOcclusionFromSDK (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion);
		/// <summary>
		/// Returns the Java CaldeTraOccludeAllTextFields rule for the given screen name; the managed
		/// type must stay bound to that JNI return type.
		/// </summary>
		[Register ("getOccludeAllTextFields", "(Ljava/lang/String;)Lcom/caldetra/screenshot/model/CaldeTraOccludeAllTextFields;", "GetGetOccludeAllTextFields_Ljava_lang_String_Handler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		global::Com.Caldetra.Screenshot.Model.CaldeTraOccludeAllTextFields GetOccludeAllTextFields (string screen);
		/// <summary>
		/// The descriptor returns CaldeTraOcclusion while the managed result is typed
		/// IUXCamOcclusion, the same pairing the apply methods use.
		/// </summary>
		[Register ("getOcclusion", "(Ljava/lang/String;)Lcom/caldetra/screenshot/model/CaldeTraOcclusion;", "GetGetOcclusion_Ljava_lang_String_Handler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion GetOcclusion (string screen);
		/// <summary>
		/// This is the only parameterless member, which is why its connector is
		/// GetRemoveAllOcclusionsFromBackendHandler with no descriptor suffix; connector names must
		/// match the invoker's handler getters exactly.
		/// </summary>
		[Register ("removeAllOcclusionsFromBackend", "()V", "GetRemoveAllOcclusionsFromBackendHandler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		void RemoveAllOcclusionsFromBackend ();
		/// <summary>
		/// It takes the same CaldeTraOcclusion descriptor as the apply methods, so the managed
		/// IUXCamOcclusion argument must be one of those Java objects.
		/// </summary>
		[Register ("removeOcclusionFromBackend", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V", "GetRemoveOcclusionFromBackend_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		void RemoveOcclusionFromBackend (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion);
		/// <summary>
		/// This is the SDK counterpart of the backend remove and is told apart from it only by the
		/// Java method name.
		/// </summary>
		[Register ("removeOcclusionFromSDK", "(Lcom/caldetra/screenshot/model/CaldeTraOcclusion;)V", "GetRemoveOcclusionFromSDK_Lcom_caldetra_screenshot_model_CaldeTraOcclusion_Handler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		void RemoveOcclusionFromSDK (global::Com.Caldetra.Screenshot.Model.IUXCamOcclusion occlusion);
		/// <summary>
		/// The descriptor ends in Z, a Java boolean, which is marshalled to a C# bool.
		/// </summary>
		[Register ("shouldOcclude", "(Ljava/lang/String;)Z", "GetShouldOcclude_Ljava_lang_String_Handler:Com.Caldetra.Screenshot.Repository.IOcclusionRepositoryInvoker, CaldeTra")]
		bool ShouldOcclude (string screen);
	}
}
