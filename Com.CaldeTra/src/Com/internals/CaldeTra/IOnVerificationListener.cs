using System;
using Android.Runtime;

namespace Com.internals.CaldeTra {
	/// <summary>
	/// The managed namespace differs from the Java package com.caldetra; the invoker name in the
	/// attribute must match the generated class, or Java-created instances cannot be wrapped.
	/// </summary>
	[global::Android.Runtime.Register ("com/caldetra/OnVerificationListener", "", "Com.internals.CaldeTra.IOnVerificationListenerInvoker")]
	public interface IOnVerificationListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/interface[@name='OnVerificationListener']/method[@name='onVerificationFailed' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onVerificationFailed", "(Ljava/lang/String;)V", "GetOnVerificationFailed_Ljava_lang_String_Handler:Com.internals.CaldeTra.IOnVerificationListenerInvoker, CaldeTra")]
		void OnVerificationFailed (string p0);
		// Metadata.xml XPath method reference: path="/api/package[@name='com.caldetra']/interface[@name='OnVerificationListener']/method[@name='onVerificationSuccess' and count(parameter)=0]"
		[Register ("onVerificationSuccess", "()V", "GetOnVerificationSuccessHandler:Com.internals.CaldeTra.IOnVerificationListenerInvoker, CaldeTra")]
		void OnVerificationSuccess ();
	}
}
