/*
 * Binds a Java media source. Its properties give the track count, orientation hint, sample flags,
 * sample time, sample track index and size. Its methods select a track, fetch a track's
 * MediaFormat, seek, advance, read sample data into a Java ByteBuffer and release. Every property
 * binds only its get accessor, so each property read is a call to a Java getX method.
 */
using Android.Runtime;

namespace Xam.Plugin.SolroLin.LiTr.IO
{
	[Register("com/solrolin/android/litr/io/MediaSource", "", "Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker")]
	public interface IMediaSource : IJavaObject
	{
        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();

        /// <summary>
        /// The Register sits on the get accessor, binding the property to the Java method
        /// getTrackCount with signature ()I.
        /// </summary>
        int TrackCount { [Register("getTrackCount", "()I", "GetGetTrackCountHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        [Register("selectTrack", "(I)V", "GetSelectTrack_IHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")]
        void SelectTrack(int index);

        [Register("getTrackFormat", "(I)Landroid/media/MediaFormat;", "GetGetTrackFormat_IHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")]
        Android.Media.MediaFormat GetTrackFormat(int index);

        int OrientationHint { [Register("getOrientationHint", "()I", "GetGetOrientationHintHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        int SampleFlags { [Register("getSampleFlags", "()I", "GetGetSampleFlagsHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        /// <summary>
        /// The signature is ()J, so the value is a 64-bit Java long.
        /// </summary>
        long SampleTime { [Register("getSampleTime", "()J", "GetGetSampleTimeHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        int SampleTrackIndex { [Register("getSampleTrackIndex", "()I", "GetGetSampleTrackIndexHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        long Size { [Register("getSize", "()J", "GetGetSizeHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")] get; }

        /// <summary>
        /// The signature is (JI)V: a long first, then an int.
        /// </summary>
        [Register("seekTo", "(JI)V", "GetSeekTo_JIHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")]
        void SeekTo(long p0, int p1);

        [Register("advance", "()V", "GetAdvanceHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Advance();

        /// <summary>
        /// The signature is (Ljava/nio/ByteBuffer;I)I. The buffer must be a Java.Nio.ByteBuffer
        /// rather than a managed array, and the int result comes from Java.
        /// </summary>
        [Register("readSampleData", "(Ljava/nio/ByteBuffer;I)I", "GetReadSampleData_Ljava_nio_ByteBuffer_IHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaSourceInvoker, Xam.Plugin.SolroLin.LiTr")]
        int ReadSampleData(Java.Nio.ByteBuffer p0, int p1);
    }
}
