/*
 * Declares the managed side of a Java listener interface with five callbacks. Each callback
 * carries a RegisterAttribute that ties it to a Java method name, a JNI signature, and a handler
 * getter on ITransformationListenerInvoker, which carries calls between Java and .NET.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.solrolin.android.litr']/interface[@name='TransformationListener']"
	[Register ("com/solrolin/android/litr/TransformationListener", "", "Xam.Plugin.SolroLin.LiTr.ITransformationListenerInvoker")]
	public partial interface ITransformationListener : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// The signature (Ljava/lang/String;Ljava/util/List;)V means a String and a java.util.List
		/// go in and nothing comes back. The IList of TrackTransformationInfo stands for that List,
		/// and the name and signature must match the Java declaration exactly.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("onCancelled", "(Ljava/lang/String;Ljava/util/List;)V", "GetOnCancelled_Ljava_lang_String_Ljava_util_List_Handler:Xam.Plugin.SolroLin.LiTr.ITransformationListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
		unsafe void OnCancelled (string p0, global::System.Collections.Generic.IList<global::Xam.Plugin.SolroLin.LiTr.Analytics.TrackTransformationInfo> p1);

		[global::Android.Runtime.RegisterAttribute ("onCompleted", "(Ljava/lang/String;Ljava/util/List;)V", "GetOnCompleted_Ljava_lang_String_Ljava_util_List_Handler:Xam.Plugin.SolroLin.LiTr.ITransformationListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
		unsafe void OnCompleted (string p0, global::System.Collections.Generic.IList<global::Xam.Plugin.SolroLin.LiTr.Analytics.TrackTransformationInfo> p1);

		/// <summary>
		/// Three references go in and nothing comes back. The Throwable sits between the string and
		/// the list, so the argument order must stay (String, Throwable, List).
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("onError", "(Ljava/lang/String;Ljava/lang/Throwable;Ljava/util/List;)V", "GetOnError_Ljava_lang_String_Ljava_lang_Throwable_Ljava_util_List_Handler:Xam.Plugin.SolroLin.LiTr.ITransformationListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
		unsafe void OnError (string p0, global::Java.Lang.Throwable p1, global::System.Collections.Generic.IList<global::Xam.Plugin.SolroLin.LiTr.Analytics.TrackTransformationInfo> p2);

		/// <summary>
		/// F in the signature is a Java float, carried here as a C# float after the string
		/// reference.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("onProgress", "(Ljava/lang/String;F)V", "GetOnProgress_Ljava_lang_String_FHandler:Xam.Plugin.SolroLin.LiTr.ITransformationListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
		unsafe void OnProgress (string p0, float p1);

		[global::Android.Runtime.RegisterAttribute ("onStarted", "(Ljava/lang/String;)V", "GetOnStarted_Ljava_lang_String_Handler:Xam.Plugin.SolroLin.LiTr.ITransformationListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
		unsafe void OnStarted (string p0);
	}
}
