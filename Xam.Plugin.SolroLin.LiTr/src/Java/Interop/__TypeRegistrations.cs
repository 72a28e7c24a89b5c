/*
 * Lets the Android runtime's TypeManager turn Java class names under the com/solrolin/android/litr
 * packages into managed types. RegisterPackages hands over seventeen package prefixes and
 * seventeen converter delegates, and the two arrays pair up by index. Each converter fills its own
 * static mapping array on first use and then defers to Lookup. Lookup asks
 * TypeManager.LookupTypeMapping for a match and resolves the result with Type.GetType. The static
 * arrays are the only shared state, and each stays null until a name is looked up in its table.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	/// <summary>
	/// Holds only static members. Each mapping array, once built, stays in its field and is reused
	/// on every later lookup.
	/// </summary>
	class __TypeRegistrations {

		/// <summary>
		/// Registers converters only and builds no mapping array here, so each package pays for its
		/// table on its first lookup.
		/// </summary>
		public static void RegisterPackages ()
		{
			// The two arrays line up by index. Entry 0 of the names,
			// com/solrolin/android/litr/analytics, goes with entry 0 of the converters,
			// lookup_com_solrolin_android_litr_analytics_package, and so on through entry 16 for
			// utils. To add, remove or reorder a package, change both arrays at the same position,
			// or a prefix ends up paired with another package's table.
			TypeManager.RegisterPackages (
					new string[]{
						"com/solrolin/android/litr/analytics",
						"com/solrolin/android/litr",
						"com/solrolin/android/litr/codec",
						"com/solrolin/android/litr/exception",
						"com/solrolin/android/litr/filter",
						"com/solrolin/android/litr/filter/util",
						"com/solrolin/android/litr/filter/video/gl",
						"com/solrolin/android/litr/filter/video/gl/parameter",
						"com/solrolin/android/litr/filter/video/gl/shader",
						"com/solrolin/android/litr/frameextract/behaviors",
						"com/solrolin/android/litr/frameextract",
						"com/solrolin/android/litr/io",
						"com/solrolin/android/litr/preview",
						"com/solrolin/android/litr/render",
						"com/solrolin/android/litr/test",
						"com/solrolin/android/litr/transcoder",
						"com/solrolin/android/litr/utils",
					},
					new Converter<string, Type> []{
						lookup_com_solrolin_android_litr_analytics_package,
						lookup_com_solrolin_android_litr_package,
						lookup_com_solrolin_android_litr_codec_package,
						lookup_com_solrolin_android_litr_exception_package,
						lookup_com_solrolin_android_litr_filter_package,
						lookup_com_solrolin_android_litr_filter_util_package,
						lookup_com_solrolin_android_litr_filter_video_gl_package,
						lookup_com_solrolin_android_litr_filter_video_gl_parameter_package,
						lookup_com_solrolin_android_litr_filter_video_gl_shader_package,
						lookup_com_solrolin_android_litr_frameextract_behaviors_package,
						lookup_com_solrolin_android_litr_frameextract_package,
						lookup_com_solrolin_android_litr_io_package,
						lookup_com_solrolin_android_litr_preview_package,
						lookup_com_solrolin_android_litr_render_package,
						lookup_com_solrolin_android_litr_test_package,
						lookup_com_solrolin_android_litr_transcoder_package,
						lookup_com_solrolin_android_litr_utils_package,
					});
		}

		/// <summary>
		/// Every converter calls this. It gets back either null, when LookupTypeMapping finds
		/// nothing for javaType in mappings, or a managed type name, which Type.GetType then
		/// resolves.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			var managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			// A missing entry returns null at once, so Type.GetType is never called with null,
			// which would throw ArgumentNullException.
			if (managedType == null)
				return null;
			// The one-argument Type.GetType returns null rather than throwing when it finds no
			// such type. A caller therefore gets null both for an unknown Java name and for a
			// managed name that does not resolve.
			return Type.GetType (managedType);
		}

		/// <summary>
		/// Null until the first analytics lookup. After that it holds two entries, each a Java name
		/// on the left of a colon and a managed type name on the right.
		/// </summary>
		static string[] package_com_solrolin_android_litr_analytics_mappings;

		/// <summary>
		/// Uses the same lazy pattern as every converter in this class: build the table if the
		/// field is still null, then search it through Lookup. The klass argument is passed on
		/// unchanged.
		/// </summary>
		static Type lookup_com_solrolin_android_litr_analytics_package (string klass)
		{
			// The null check means each field is normally built once. If two threads arrive
			// together, both may build an array, but the arrays hold identical strings, so
			// whichever write lands last gives the same answers.
			if (package_com_solrolin_android_litr_analytics_mappings == null) {
				package_com_solrolin_android_litr_analytics_mappings = new string[]{
					"com/solrolin/android/litr/analytics/TrackTransformationInfo:Xam.Plugin.SolroLin.LiTr.Analytics.TrackTransformationInfo",
					"com/solrolin/android/litr/analytics/TransformationStatsCollector:Xam.Plugin.SolroLin.LiTr.Analytics.TransformationStatsCollector",
				};
			}
			// For example, the entry whose left side is
			// com/solrolin/android/litr/analytics/TrackTransformationInfo has
			// Xam.Plugin.SolroLin.LiTr.Analytics.TrackTransformationInfo on its right, which is
			// the form of name Lookup passes to Type.GetType.
			return Lookup (package_com_solrolin_android_litr_analytics_mappings, klass);
		}

		/// <summary>
		/// Holds classes that sit directly in com/solrolin/android/litr. Its sub-packages each have
		/// their own table and converter.
		/// </summary>
		static string[] package_com_solrolin_android_litr_mappings;

		static Type lookup_com_solrolin_android_litr_package (string klass)
		{
			if (package_com_solrolin_android_litr_mappings == null) {
				// Seven entries. Java nested classes written with $, such as
				// TrackTransform$Builder and TransformationOptions$Builder, are paired with
				// managed names that put / between the outer and inner type.
				package_com_solrolin_android_litr_mappings = new string[]{
					"com/solrolin/android/litr/BuildConfig:Xam.Plugin.SolroLin.LiTr.BuildConfig",
					"com/solrolin/android/litr/MediaTransformer:Xam.Plugin.SolroLin.LiTr.MediaTransformer",
					"com/solrolin/android/litr/MimeType:Xam.Plugin.SolroLin.LiTr.MimeType",
					"com/solrolin/android/litr/TrackTransform:Xam.Plugin.SolroLin.LiTr.TrackTransform",
					"com/solrolin/android/litr/TrackTransform$Builder:Xam.Plugin.SolroLin.LiTr.TrackTransform/Builder",
					"com/solrolin/android/litr/TransformationOptions:Xam.Plugin.SolroLin.LiTr.TransformationOptions",
					"com/solrolin/android/litr/TransformationOptions$Builder:Xam.Plugin.SolroLin.LiTr.TransformationOptions/Builder",
				};
			}
			return Lookup (package_com_solrolin_android_litr_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_codec_mappings;

		static Type lookup_com_solrolin_android_litr_codec_package (string klass)
		{
			if (package_com_solrolin_android_litr_codec_mappings == null) {
				// Seven entries. Names ending in Kt are listed and matched like any other class
				// name, with no special handling.
				package_com_solrolin_android_litr_codec_mappings = new string[]{
					"com/solrolin/android/litr/codec/Frame:Xam.Plugin.SolroLin.LiTr.Codec.Frame",
					"com/solrolin/android/litr/codec/MediaCodecDecoder:Xam.Plugin.SolroLin.LiTr.Codec.MediaCodecDecoder",
					"com/solrolin/android/litr/codec/MediaCodecEncoder:Xam.Plugin.SolroLin.LiTr.Codec.MediaCodecEncoder",
					"com/solrolin/android/litr/codec/PassthroughBufferEncoder:Xam.Plugin.SolroLin.LiTr.Codec.PassthroughBufferEncoder",
					"com/solrolin/android/litr/codec/PassthroughBufferEncoderKt:Xam.Plugin.SolroLin.LiTr.Codec.PassthroughBufferEncoderKt",
					"com/solrolin/android/litr/codec/PassthroughDecoder:Xam.Plugin.SolroLin.LiTr.Codec.PassthroughDecoder",
					"com/solrolin/android/litr/codec/PassthroughDecoderKt:Xam.Plugin.SolroLin.LiTr.Codec.PassthroughDecoderKt",
				};
			}
			return Lookup (package_com_solrolin_android_litr_codec_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_exception_mappings;

		static Type lookup_com_solrolin_android_litr_exception_package (string klass)
		{
			if (package_com_solrolin_android_litr_exception_mappings == null) {
				// Eight entries, three of them nested Error classes. Each is written with $Error
				// on the Java side and /Error on the managed side.
				package_com_solrolin_android_litr_exception_mappings = new string[]{
					"com/solrolin/android/litr/exception/InsufficientDiskSpaceException:Xam.Plugin.SolroLin.LiTr.Exception.InsufficientDiskSpaceException",
					"com/solrolin/android/litr/exception/MediaSourceException:Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException",
					"com/solrolin/android/litr/exception/MediaSourceException$Error:Xam.Plugin.SolroLin.LiTr.Exception.MediaSourceException/Error",
					"com/solrolin/android/litr/exception/MediaTargetException:Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException",
					"com/solrolin/android/litr/exception/MediaTargetException$Error:Xam.Plugin.SolroLin.LiTr.Exception.MediaTargetException/Error",
					"com/solrolin/android/litr/exception/MediaTransformationException:Xam.Plugin.SolroLin.LiTr.Exception.MediaTransformationException",
					"com/solrolin/android/litr/exception/TrackTranscoderException:Xam.Plugin.SolroLin.LiTr.Exception.TrackTranscoderException",
					"com/solrolin/android/litr/exception/TrackTranscoderException$Error:Xam.Plugin.SolroLin.LiTr.Exception.TrackTranscoderException/Error",
				};
			}
			return Lookup (package_com_solrolin_android_litr_exception_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_filter_mappings;

		static Type lookup_com_solrolin_android_litr_filter_package (string klass)
		{
			if (package_com_solrolin_android_litr_filter_mappings == null) {
				// Only Transform is listed, so any other name searched in this table makes Lookup
				// return null.
				package_com_solrolin_android_litr_filter_mappings = new string[]{
					"com/solrolin/android/litr/filter/Transform:Xam.Plugin.SolroLin.LiTr.Filter.Transform",
				};
			}
			return Lookup (package_com_solrolin_android_litr_filter_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_filter_util_mappings;

		static Type lookup_com_solrolin_android_litr_filter_util_package (string klass)
		{
			if (package_com_solrolin_android_litr_filter_util_mappings == null) {
				// Also a single entry, kept apart from the filter table because filter/util is
				// registered as its own prefix in RegisterPackages.
				package_com_solrolin_android_litr_filter_util_mappings = new string[]{
					"com/solrolin/android/litr/filter/util/GlFilterUtil:Xam.Plugin.SolroLin.LiTr.Filter.Util.GlFilterUtil",
				};
			}
			return Lookup (package_com_solrolin_android_litr_filter_util_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_filter_video_gl_mappings;

		static Type lookup_com_solrolin_android_litr_filter_video_gl_package (string klass)
		{
			if (package_com_solrolin_android_litr_filter_video_gl_mappings == null) {
				// Two entries, for the two frame render filter classes in filter/video/gl. The
				// parameter and shader sub-packages have tables of their own.
				package_com_solrolin_android_litr_filter_video_gl_mappings = new string[]{
					"com/solrolin/android/litr/filter/video/gl/DefaultVideoFrameRenderFilter:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.DefaultVideoFrameRenderFilter",
					"com/solrolin/android/litr/filter/video/gl/VideoFrameRenderFilter:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.VideoFrameRenderFilter",
				};
			}
			return Lookup (package_com_solrolin_android_litr_filter_video_gl_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_filter_video_gl_parameter_mappings;

		static Type lookup_com_solrolin_android_litr_filter_video_gl_parameter_package (string klass)
		{
			if (package_com_solrolin_android_litr_filter_video_gl_parameter_mappings == null) {
				// Twenty entries, the largest table in this class. No resolved Type is cached
				// here, so every call goes back through Lookup and LookupTypeMapping even for a
				// name found before.
				package_com_solrolin_android_litr_filter_video_gl_parameter_mappings = new string[]{
					"com/solrolin/android/litr/filter/video/gl/parameter/ShaderParameter:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.ShaderParameter",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform1f:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1f",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform1fv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1fv",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform1i:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1i",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform1iv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform1iv",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform2f:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2f",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform2fv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2fv",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform2i:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2i",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform2iv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform2iv",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform3f:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3f",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform3fv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3fv",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform3i:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3i",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform3iv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform3iv",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform4f:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform4f",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform4fv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform4fv",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform4i:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform4i",
					"com/solrolin/android/litr/filter/video/gl/parameter/Uniform4iv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.Uniform4iv",
					"com/solrolin/android/litr/filter/video/gl/parameter/UniformMatrix2fv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.UniformMatrix2fv",
					"com/solrolin/android/litr/filter/video/gl/parameter/UniformMatrix3fv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.UniformMatrix3fv",
					"com/solrolin/android/litr/filter/video/gl/parameter/UniformMatrix4fv:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Parameter.UniformMatrix4fv",
				};
			}
			// Returns null both for a name not among the twenty entries and for one whose managed
			// name Type.GetType cannot find.
			return Lookup (package_com_solrolin_android_litr_filter_video_gl_parameter_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_filter_video_gl_shader_mappings;

		static Type lookup_com_solrolin_android_litr_filter_video_gl_shader_package (string klass)
		{
			if (package_com_solrolin_android_litr_filter_video_gl_shader_mappings == null) {
				// Holds a single entry, VertexShader, so every other name in this prefix resolves
				// to null.
				package_com_solrolin_android_litr_filter_video_gl_shader_mappings = new string[]{
					"com/solrolin/android/litr/filter/video/gl/shader/VertexShader:Xam.Plugin.SolroLin.LiTr.Filter.Video.GL.Shader.VertexShader",
				};
			}
			return Lookup (package_com_solrolin_android_litr_filter_video_gl_shader_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_frameextract_behaviors_mappings;

		static Type lookup_com_solrolin_android_litr_frameextract_behaviors_package (string klass)
		{
			if (package_com_solrolin_android_litr_frameextract_behaviors_mappings == null) {
				// Three entries, two of them nested classes of MediaMetadataExtractBehavior using
				// the $ and / pairing.
				package_com_solrolin_android_litr_frameextract_behaviors_mappings = new string[]{
					"com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior:Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.MediaMetadataExtractBehavior",
					"com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$RetrieverToMediaUri:Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.MediaMetadataExtractBehavior/RetrieverToMediaUri",
					"com/solrolin/android/litr/frameextract/behaviors/MediaMetadataExtractBehavior$WhenMappings:Xam.Plugin.SolroLin.LiTr.FrameExtract.Behaviors.MediaMetadataExtractBehavior/WhenMappings",
				};
			}
			return Lookup (package_com_solrolin_android_litr_frameextract_behaviors_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_frameextract_mappings;

		static Type lookup_com_solrolin_android_litr_frameextract_package (string klass)
		{
			if (package_com_solrolin_android_litr_frameextract_mappings == null) {
				// FrameExtractListener$DefaultImpls is the only nested Java name in any table here
				// that is paired with a flat managed name, FrameExtractListenerDefaultImpls,
				// instead of a / form. Lookup simply returns whatever name the table gives.
				package_com_solrolin_android_litr_frameextract_mappings = new string[]{
					"com/solrolin/android/litr/frameextract/FrameExtractListener$DefaultImpls:Xam.Plugin.SolroLin.LiTr.FrameExtract.FrameExtractListenerDefaultImpls",
					"com/solrolin/android/litr/frameextract/FrameExtractMode:Xam.Plugin.SolroLin.LiTr.FrameExtract.FrameExtractMode",
					"com/solrolin/android/litr/frameextract/FrameExtractParameters:Xam.Plugin.SolroLin.LiTr.FrameExtract.FrameExtractParameters",
					"com/solrolin/android/litr/frameextract/VideoFrameExtractor:Xam.Plugin.SolroLin.LiTr.FrameExtract.VideoFrameExtractor",
					"com/solrolin/android/litr/frameextract/VideoFrameExtractor$Companion:Xam.Plugin.SolroLin.LiTr.FrameExtract.VideoFrameExtractor/Companion",
				};
			}
			return Lookup (package_com_solrolin_android_litr_frameextract_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_io_mappings;

		static Type lookup_com_solrolin_android_litr_io_package (string klass)
		{
			if (package_com_solrolin_android_litr_io_mappings == null) {
				// Thirteen entries, the second largest table. It includes a nested $Companion
				// class and several names ending in Kt, all matched on the full Java name.
				package_com_solrolin_android_litr_io_mappings = new string[]{
					"com/solrolin/android/litr/io/AudioRecordMediaSource:Xam.Plugin.SolroLin.LiTr.IO.AudioRecordMediaSource",
					"com/solrolin/android/litr/io/AudioRecordMediaSource$Companion:Xam.Plugin.SolroLin.LiTr.IO.AudioRecordMediaSource/Companion",
					"com/solrolin/android/litr/io/AudioRecordMediaSourceKt:Xam.Plugin.SolroLin.LiTr.IO.AudioRecordMediaSourceKt",
					"com/solrolin/android/litr/io/Camera2MediaSource:Xam.Plugin.SolroLin.LiTr.IO.Camera2MediaSource",
					"com/solrolin/android/litr/io/Camera2MediaSourceKt:Xam.Plugin.SolroLin.LiTr.IO.Camera2MediaSourceKt",
					"com/solrolin/android/litr/io/CaptureMediaSource:Xam.Plugin.SolroLin.LiTr.IO.CaptureMediaSource",
					"com/solrolin/android/litr/io/CaptureMediaSourceKt:Xam.Plugin.SolroLin.LiTr.IO.CaptureMediaSourceKt",
					"com/solrolin/android/litr/io/MediaExtractorMediaSource:Xam.Plugin.SolroLin.LiTr.IO.MediaExtractorMediaSource",
					"com/solrolin/android/litr/io/MediaMuxerMediaTarget:Xam.Plugin.SolroLin.LiTr.IO.MediaMuxerMediaTarget",
					"com/solrolin/android/litr/io/MediaRange:Xam.Plugin.SolroLin.LiTr.IO.MediaRange",
					"com/solrolin/android/litr/io/MockVideoMediaSource:Xam.Plugin.SolroLin.LiTr.IO.MockVideoMediaSource",
					"com/solrolin/android/litr/io/WavMediaTarget:Xam.Plugin.SolroLin.LiTr.IO.WavMediaTarget",
					"com/solrolin/android/litr/io/WavMediaTargetKt:Xam.Plugin.SolroLin.LiTr.IO.WavMediaTargetKt",
				};
			}
			return Lookup (package_com_solrolin_android_litr_io_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_preview_mappings;

		static Type lookup_com_solrolin_android_litr_preview_package (string klass)
		{
			if (package_com_solrolin_android_litr_preview_mappings == null) {
				// Two entries for the preview classes. Once built, this array is not changed
				// again.
				package_com_solrolin_android_litr_preview_mappings = new string[]{
					"com/solrolin/android/litr/preview/VideoFilterPreviewView:Xam.Plugin.SolroLin.LiTr.Preview.VideoFilterPreviewView",
					"com/solrolin/android/litr/preview/VideoPreviewRenderer:Xam.Plugin.SolroLin.LiTr.Preview.VideoPreviewRenderer",
				};
			}
			return Lookup (package_com_solrolin_android_litr_preview_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_render_mappings;

		static Type lookup_com_solrolin_android_litr_render_package (string klass)
		{
			if (package_com_solrolin_android_litr_render_mappings == null) {
				// Ten entries, none of them nested classes.
				package_com_solrolin_android_litr_render_mappings = new string[]{
					"com/solrolin/android/litr/render/AudioProcessorFactory:Xam.Plugin.SolroLin.LiTr.Render.AudioProcessorFactory",
					"com/solrolin/android/litr/render/AudioRenderer:Xam.Plugin.SolroLin.LiTr.Render.AudioRenderer",
					"com/solrolin/android/litr/render/AudioRendererKt:Xam.Plugin.SolroLin.LiTr.Render.AudioRendererKt",
					"com/solrolin/android/litr/render/DefaultFrameDropper:Xam.Plugin.SolroLin.LiTr.Render.DefaultFrameDropper",
					"com/solrolin/android/litr/render/GlFramebuffer:Xam.Plugin.SolroLin.LiTr.Render.GlFramebuffer",
					"com/solrolin/android/litr/render/GlRenderUtils:Xam.Plugin.SolroLin.LiTr.Render.GlRenderUtils",
					"com/solrolin/android/litr/render/GlSingleFrameRenderer:Xam.Plugin.SolroLin.LiTr.Render.GlSingleFrameRenderer",
					"com/solrolin/android/litr/render/GlTexture:Xam.Plugin.SolroLin.LiTr.Render.GlTexture",
					"com/solrolin/android/litr/render/GlVideoRenderer:Xam.Plugin.SolroLin.LiTr.Render.GlVideoRenderer",
					"com/solrolin/android/litr/render/OboeAudioProcessorKt:Xam.Plugin.SolroLin.LiTr.Render.OboeAudioProcessorKt",
				};
			}
			return Lookup (package_com_solrolin_android_litr_render_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_test_mappings;

		static Type lookup_com_solrolin_android_litr_test_package (string klass)
		{
			if (package_com_solrolin_android_litr_test_mappings == null) {
				// Two entries, built and searched exactly like the other tables.
				package_com_solrolin_android_litr_test_mappings = new string[]{
					"com/solrolin/android/litr/test/MockMediaTransformer:Xam.Plugin.SolroLin.LiTr.Test.MockMediaTransformer",
					"com/solrolin/android/litr/test/TransformationEvent:Xam.Plugin.SolroLin.LiTr.Test.TransformationEvent",
				};
			}
			return Lookup (package_com_solrolin_android_litr_test_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_transcoder_mappings;

		static Type lookup_com_solrolin_android_litr_transcoder_package (string klass)
		{
			if (package_com_solrolin_android_litr_transcoder_mappings == null) {
				// Five entries for the transcoder package.
				package_com_solrolin_android_litr_transcoder_mappings = new string[]{
					"com/solrolin/android/litr/transcoder/AudioTrackTranscoder:Xam.Plugin.SolroLin.LiTr.Transcoder.AudioTrackTranscoder",
					"com/solrolin/android/litr/transcoder/PassthroughTranscoder:Xam.Plugin.SolroLin.LiTr.Transcoder.PassthroughTranscoder",
					"com/solrolin/android/litr/transcoder/TrackTranscoder:Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoder",
					"com/solrolin/android/litr/transcoder/TrackTranscoderFactory:Xam.Plugin.SolroLin.LiTr.Transcoder.TrackTranscoderFactory",
					"com/solrolin/android/litr/transcoder/VideoTrackTranscoder:Xam.Plugin.SolroLin.LiTr.Transcoder.VideoTrackTranscoder",
				};
			}
			return Lookup (package_com_solrolin_android_litr_transcoder_mappings, klass);
		}

		static string[] package_com_solrolin_android_litr_utils_mappings;

		static Type lookup_com_solrolin_android_litr_utils_package (string klass)
		{
			if (package_com_solrolin_android_litr_utils_mappings == null) {
				// The last of the seventeen tables. Its converter is the final element of the
				// converter array in RegisterPackages, matching utils as the final package name
				// there.
				package_com_solrolin_android_litr_utils_mappings = new string[]{
					"com/solrolin/android/litr/utils/ByteBufferPool:Xam.Plugin.SolroLin.LiTr.Utils.ByteBufferPool",
					"com/solrolin/android/litr/utils/CodecUtils:Xam.Plugin.SolroLin.LiTr.Utils.CodecUtils",
					"com/solrolin/android/litr/utils/DiskUtil:Xam.Plugin.SolroLin.LiTr.Utils.DiskUtil",
					"com/solrolin/android/litr/utils/MediaFormatUtils:Xam.Plugin.SolroLin.LiTr.Utils.MediaFormatUtils",
					"com/solrolin/android/litr/utils/MediaFormatUtils$Companion:Xam.Plugin.SolroLin.LiTr.Utils.MediaFormatUtils/Companion",
					"com/solrolin/android/litr/utils/TranscoderUtils:Xam.Plugin.SolroLin.LiTr.Utils.TranscoderUtils",
				};
			}
			// Like every converter here, this returns a Type or null and never throws for a name
			// missing from the table.
			return Lookup (package_com_solrolin_android_litr_utils_mappings, klass);
		}
	}
}
