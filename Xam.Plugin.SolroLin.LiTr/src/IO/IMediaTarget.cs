/*
 * Binds a Java media target. AddTrack takes a MediaFormat and a rotation and returns an int.
 * WriteSampleData takes a track index, a ByteBuffer and a MediaCodec.BufferInfo. OutputFilePath
 * reads a Java string.
 */
using Android.Media;
using Android.Runtime;
using Java.Nio;

namespace Xam.Plugin.SolroLin.LiTr.IO
{
	[Register("com/solrolin/android/litr/io/MediaTarget", "", "Xam.Plugin.SolroLin.LiTr.IO.IMediaTargetInvoker")]
	public interface IMediaTarget : IJavaObject
	{
        /// <summary>
        /// MediaCodec.BufferInfo is the nested Android type, which the JNI signature writes as
        /// MediaCodec$BufferInfo.
        /// </summary>
        [Register("writeSampleData", "(ILjava/nio/ByteBuffer;Landroid/media/MediaCodec$BufferInfo;)V", "GetWriteSampleData_ILjava_nio_ByteBuffer_Landroid_media_MediaCodec_BufferInfo_Handler:Xam.Plugin.SolroLin.LiTr.IO.IMediaTargetInvoker, Xam.Plugin.SolroLin.LiTr")]
        void WriteSampleData(int trackIndex, ByteBuffer byteBuf, MediaCodec.BufferInfo bufferInfo);

        /// <summary>
        /// The signature is (Landroid/media/MediaFormat;I)I: a format and an int go in, and an int
        /// comes back.
        /// </summary>
        [Register("addTrack", "(Landroid/media/MediaFormat;I)I", "GetAddTrack_Landroid_media_MediaFormat_IHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaTargetInvoker, Xam.Plugin.SolroLin.LiTr")]
        int AddTrack(MediaFormat mediaFormat, int rotation);

        [Register("release", "()V", "GetReleaseHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaTargetInvoker, Xam.Plugin.SolroLin.LiTr")]
        void Release();

        string OutputFilePath { [Register("getOutputFilePath", "()Ljava/lang/String;", "GetGetOutputFilePathHandler:Xam.Plugin.SolroLin.LiTr.IO.IMediaTargetInvoker, Xam.Plugin.SolroLin.LiTr")] get; }
    }
}
