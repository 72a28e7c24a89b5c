/*
 * Binds a Java listener with four callbacks, each taking a string id and a long timestamp. OnError
 * also takes a Throwable and OnExtracted also takes a Bitmap, and each Java String arrives as a C#
 * string.
 */
using System;
using Android.Runtime;
using Android.Graphics;
using Java.Lang;

namespace Xam.Plugin.SolroLin.LiTr.FrameExtract 
{
    [Register("com/solrolin/android/litr/frameextract/FrameExtractListener", "", "Xam.Plugin.SolroLin.LiTr.FrameExtract.IFrameExtractListenerInvoker")]
    public interface IFrameExtractListener : IJavaObject
    {
        /// <summary>
        /// The signature is (Ljava/lang/String;J)V, the same shape OnStarted uses, so the two calls
        /// differ only by their Java name.
        /// </summary>
        [Register("onCancelled", "(Ljava/lang/String;J)V", "GetOnCancelled_Ljava_lang_String_JHandler:Xam.Plugin.SolroLin.LiTr.FrameExtract.IFrameExtractListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
        void OnCancelled(string id, long timestampUs);
        /// <summary>
        /// Throwable resolves to Java.Lang.Throwable through the using directive, which matches
        /// Ljava/lang/Throwable; in the JNI signature.
        /// </summary>
        [Register("onError", "(Ljava/lang/String;JLjava/lang/Throwable;)V", "GetOnError_Ljava_lang_String_JLjava_lang_Throwable_Handler:Xam.Plugin.SolroLin.LiTr.FrameExtract.IFrameExtractListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
        void OnError(string id, long timestampUs, Throwable cause);
        [Register("onExtracted", "(Ljava/lang/String;JLandroid/graphics/Bitmap;)V", "GetOnExtracted_Ljava_lang_String_JLandroid_graphics_Bitmap_Handler:Xam.Plugin.SolroLin.LiTr.FrameExtract.IFrameExtractListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
        void OnExtracted(string id, long timestampUs, Bitmap bitmap);
        [Register("onStarted", "(Ljava/lang/String;J)V", "GetOnStarted_Ljava_lang_String_JHandler:Xam.Plugin.SolroLin.LiTr.FrameExtract.IFrameExtractListenerInvoker, Xam.Plugin.SolroLin.LiTr")]
        void OnStarted(string id, long timestampUs);
    }
}
