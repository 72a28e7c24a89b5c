// Stand-in for the Java side of the LiTr video transcoder (com.solrolin.android.litr.MediaTransformer), which this
// machine lacks: the members that the app's binding (Xam.Plugin.SolroLin.LiTr) reaches. Nothing is transcoded here. transform reads the
// request that the app built (source, target, the video format's size, bit rate and frame rate) into the device's
// log (tag "LiTr"), writes the target on a worker thread as a copy of the source, and reports started, progress
// (in hundredths) and completed to the listener on the main looper, as the library does; a failed read or write
// reports an error, and a transformer released before the copy ends reports it cancelled and leaves no target. The
// size estimate is the source's stored size.
using System.Collections.Concurrent;
using System.Reflection;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Java.Interop;

namespace JavaLibraries
{
    static class LiTr
    {
        public const string MediaTransformer = "com/solrolin/android/litr/MediaTransformer";
        const string Tag = "LiTr";
        const int Granularity = 100;

        sealed class Transformer
        {
            public Context Context;
            public volatile bool Released;
        }

        static readonly ConcurrentDictionary<IntPtr, Transformer> transformers = new ConcurrentDictionary<IntPtr, Transformer>();

        public static object Answer(JniCall call)
        {
            var args = call.Arguments;
            switch (call.Name, call.Signature)
            {
                case ("<init>", _):
                    transformers[call.Handle] = new Transformer { Context = (Context)args[0] };
                    return null;
                case ("getEstimatedTargetVideoSize", "(Landroid/net/Uri;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationOptions;)J"):
                    using (var source = transformers[call.Handle].Context.ContentResolver.OpenInputStream((Android.Net.Uri)args[0]))
                        return source.Length;
                case ("transform", "(Ljava/lang/String;Landroid/net/Uri;Ljava/lang/String;Landroid/media/MediaFormat;Landroid/media/MediaFormat;Lcom/solrolin/android/litr/TransformationListener;Lcom/solrolin/android/litr/TransformationOptions;)V"):
                    var (id, target, video) = ((string)args[0], (string)args[2], (MediaFormat)args[3]);
                    Log.Info(Tag, $"transform {id}: {args[1]} to {target} as {video?.GetString(MediaFormat.KeyMime)} " +
                        $"{Value(video, MediaFormat.KeyWidth)}x{Value(video, MediaFormat.KeyHeight)}, {Value(video, MediaFormat.KeyBitRate)} bit/s, {Value(video, MediaFormat.KeyFrameRate)} frame/s");
                    var transformer = transformers[call.Handle];
                    Task.Run(() => Copy(transformer, id, (Android.Net.Uri)args[1], target, args[5]));
                    return null;
                case ("release", _):
                    if (transformers.TryRemove(call.Handle, out var released))
                        released.Released = true;
                    return null;
                default:
                    throw new NotSupportedException($"{MediaTransformer}.{call.Name}{call.Signature} is not in the LiTr stand-in");
            }
        }

        static object Value(MediaFormat format, string key) => format?.ContainsKey(key) == true ? format.GetInteger(key) : "-";

        static void Copy(Transformer transformer, string id, Android.Net.Uri source, string target, object listener)
        {
            Report(listener, "onStarted", "(Ljava/lang/String;)V", id);
            try
            {
                using (var input = transformer.Context.ContentResolver.OpenInputStream(source))
                using (var output = File.Create(target))
                {
                    var buffer = new byte[81920];
                    long length = Math.Max(input.Length, 1), done = 0;
                    int read, reported = 0;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0 && !transformer.Released)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        var step = (int)(done * Granularity / length);
                        if (step > reported)
                            Report(listener, "onProgress", "(Ljava/lang/String;F)V", id, (reported = step) / (float)Granularity);
                    }
                }
            }
            catch (Exception e)
            {
                Report(listener, "onError", "(Ljava/lang/String;Ljava/lang/Throwable;Ljava/util/List;)V", id,
                    e as Java.Lang.Throwable ?? new Java.IO.IOException(e.Message), null);
                return;
            }
            if (transformer.Released)
            {
                File.Delete(target);
                Report(listener, "onCancelled", "(Ljava/lang/String;Ljava/util/List;)V", id, null);
                return;
            }
            Report(listener, "onCompleted", "(Ljava/lang/String;Ljava/util/List;)V", id, null);
        }

        /// <summary>Calls the listener's Java method on the main looper: the managed peer's method that is registered
        /// under that name and signature (its binding's interface method).</summary>
        static void Report(object listener, string name, string signature, params object[] args)
        {
            var method = listener.GetType().GetInterfaces().SelectMany(i => i.GetMethods())
                .First(m => m.GetCustomAttribute<RegisterAttribute>() is RegisterAttribute r && r.Name == name && r.Signature == signature);
            new Handler(Looper.MainLooper).Post(() => method.Invoke(listener, BindingFlags.DoNotWrapExceptions, null, args, null));
        }
    }
}
