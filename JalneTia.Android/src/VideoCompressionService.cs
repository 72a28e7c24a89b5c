/*
 * Compresses a video picked by URI into an H.264 file in the temp directory and hands back its
 * name and bytes. DoVideoCompression stores the request in fields, builds the target format from
 * the source metadata, rejects the file early when the estimated output is too large, and then
 * starts an asynchronous transform. The returned task is completed later by the listener built in
 * BuildListener, whose handlers release the transformer, hide the busy indicator and set the
 * result. Because the per-request values live in instance fields, each call overwrites those of
 * the previous one.
 */
using System;
using System.IO;
using Android.Media;
using Android.Net;
using System.Threading.Tasks;
using Java.Nio.FileNio;
using Xam.Plugin.SolroLin.LiTr.Analytics;
using JalneTia.Common;

namespace JalneTia
{
    public class VideoCompressionService
    {
        private readonly IUserInterfaceService _userInterfaceService;
        /// <summary>
        /// Per-request state, set by DoVideoCompression and BuildVideoFormat and read by the
        /// listener handlers and ShowDebugAlert.
        /// </summary>
        private Android.Net.Uri _fileUri;
        private FileDetails _fileDetails;
        private int _sourceHeight;
        private int _sourceWidth;
        private double _sourceBitrate;
        private int _targetHeight;
        private int _targetWidth;

        public VideoCompressionService(IUserInterfaceService userInterfaceService)
        {
            _userInterfaceService = userInterfaceService;
        }

        /// <summary>
        /// Resolves to the file name and bytes on success, and to (null, null) when the size check
        /// fails, on error or on cancel; it does not fault. The busy indicator is hidden on every
        /// one of those paths.
        /// </summary>
        public Task<(string, byte[])> DoVideoCompression(VideoCompressionParamsDroid compressionParams)
        {
            _fileUri = compressionParams.FileUri;
            _fileDetails = compressionParams.FileDetails;
            TaskCompletionSource<(string, byte[])> tcs = new TaskCompletionSource<(string, byte[])>();

            try
            {
                _userInterfaceService.ShowBusyIndicator();

                // Also records the source and target dimensions and the source bitrate in fields.
                MediaFormat targetVideoFormat = BuildVideoFormat();
                // The output file takes the source file's name, so two sources with the same name
                // write to the same temp path.
                string outputPath = Path.Combine(AppContext.Current.TempDirectory, _fileDetails.Name);

                var transformer = new Xam.Plugin.SolroLin.LiTr.MediaTransformer(MainActivity.Instance);
                long estimatedTargetVideoSize = transformer.GetEstimatedTargetVideoSize(_fileUri, targetVideoFormat,
                    null, null);

                // This early exit releases the transformer itself because no listener will run to
                // do it.
                if (estimatedTargetVideoSize > AppSettings.MaximumEstimatedCompressedSize)
                {
                    transformer.Release();
                    FileErrorHelper.ShowInvalidFileSizeDialog(_fileDetails.Name);
                    _userInterfaceService.HideBusyIndicator();
                    tcs.SetResult((null, null));
                    return tcs.Task;
                }

                var listener = BuildListener(tcs, outputPath, transformer);
                string transformationId = Guid.NewGuid().ToString();
                // Transform returns before the work finishes; the task stays pending until a
                // listener handler sets its result, while exceptions thrown up to here land in the
                // catch below.
                transformer.Transform(transformationId, _fileUri, outputPath, targetVideoFormat, null, listener, null);
            }
            catch (Exception exception)
            {
                FileErrorHelper.HandleknownException(exception, AppStrings.ErrorCompressingVideo);
                _userInterfaceService.HideBusyIndicator();
                tcs.SetResult((null, null));
            }

            return tcs.Task;
        }

        private VideoTransformationListener BuildListener(TaskCompletionSource<(string, byte[])> tcs, string outputPath,
            Xam.Plugin.SolroLin.LiTr.MediaTransformer mediaTransformer)
        {
            // Replaced by the Started handler, so this initial value only matters if Completed
            // fires without Started.
            DateTime startTime = DateTime.Now;

            var listener = new VideoTransformationListener();

            listener.Started += () =>
            {
                startTime = DateTime.Now;
            };

            listener.Completed += () =>
            {
                double compressionTimeSeconds = (DateTime.Now - startTime).TotalSeconds;

                // Released before the output is read; each of the completed, error and cancelled
                // handlers releases it.
                mediaTransformer.Release();

                byte[] videoBytes = File.ReadAllBytes(outputPath);
                if (videoBytes == null)
                    throw new NullReferenceException(nameof(videoBytes));

                long fileSize = Files.Size(Paths.Get(outputPath));

                // Hidden before the size check so both the accepted and the rejected outcome leave
                // the indicator hidden.
                _userInterfaceService.HideBusyIndicator();

                // Checks the actual output size, unlike the estimate checked before transforming;
                // a file failing the check shows the size dialog and yields (null, null).
                if (!FileHelper.IsFileSizeValid(fileSize))
                {
                    FileErrorHelper.ShowInvalidFileSizeDialog(_fileDetails.Name);
                    tcs.SetResult((null, null));
                    return;
                }

                tcs.SetResult((_fileDetails.Name, videoBytes));
            };

            listener.Error += (string s, Java.Lang.Throwable throwable) =>
            {
                mediaTransformer.Release();

                ExceptionHelper.HandleException(throwable);
                _userInterfaceService.HideBusyIndicator();
                tcs.SetResult((null, null));
            };

            listener.Cancelled += () =>
            {
                mediaTransformer.Release();
                _userInterfaceService.HideBusyIndicator();
                tcs.SetResult((null, null));
            };

            listener.Progressed += (float progress) =>
            {
                // For example, a progress of 0.456 becomes 45.6 and rounds to 46 for the status
                // text, while the raw value goes to the progress indicator.
                int progressInteger = (int)Math.Round(progress * 100f, 0);
                string progressStatus = string.Format(AppStrings.CompressingProgressFormat, _fileDetails.Name, progressInteger);
                _userInterfaceService.ShowProgressIndicator(progressStatus, progress);
            };

            return listener;
        }

        /// <summary>
        /// Sizes are shown in megabytes by dividing bytes by 1024 twice, so 5,242,880 bytes prints
        /// as 5MB; the bitrate is divided by 1000 twice to give Mbps.
        /// </summary>
        private void ShowDebugAlert(double compressionTime, long endFileSize)
        {
            _userInterfaceService.Alert($"Start filesize: {_fileDetails.Size / 1024f / 1024f}MB\n" +
                $"Start video size (WxH): {_sourceWidth}x{_sourceHeight}\n" +
                $"Start video bitrate: {_sourceBitrate / 1000.0 / 1000.0}Mbps\n" +
                $"Time to compress: {compressionTime}s\n" +
                $"End filesize: {endFileSize / 1024f / 1024f}MB\n" +
                $"End video size (WxH): {_targetWidth}x{_targetHeight}");
        }

        /// <summary>
        /// Adapts the Java transformation callbacks to C# events, dropping the track information
        /// and, except for Error, the transform id.
        /// </summary>
        private class VideoTransformationListener : Java.Lang.Object, Xam.Plugin.SolroLin.LiTr.ITransformationListener
        {
            public event Action Started;
            public event Action<float> Progressed;
            public event Action Completed;
            public event Action Cancelled;
            public event Action<string, Java.Lang.Throwable> Error;

            public void OnCancelled(string transformId, System.Collections.Generic.IList<TrackTransformationInfo> p1)
            {
                Cancelled?.Invoke();
            }

            public void OnCompleted(string transformId, System.Collections.Generic.IList<TrackTransformationInfo> p1)
            {
                Completed?.Invoke();
            }

            public void OnError(string transformId, Java.Lang.Throwable error, System.Collections.Generic.IList<TrackTransformationInfo> p2)
            {
                Error?.Invoke(transformId, error);
            }

            public void OnProgress(string transformId, float progressPercentage)
            {
                Progressed?.Invoke(progressPercentage);
            }

            public void OnStarted(string transformId)
            {
                Started?.Invoke();
            }
        }

        /// <summary>
        /// Reads the source height, width and bitrate with MediaMetadataRetriever, limits the
        /// smaller side to TargetVideoResolution while keeping the aspect ratio, and builds an
        /// H.264 ("video/avc") format with the configured bitrate, frame rate and key-frame
        /// interval.
        /// </summary>
        private MediaFormat BuildVideoFormat()
        {
            MediaMetadataRetriever retriever = new MediaMetadataRetriever();
            retriever.SetDataSource(Android.App.Application.Context, _fileUri);

            _sourceHeight = Convert.ToInt32(retriever.ExtractMetadata(MetadataKey.VideoHeight));
            _sourceWidth = Convert.ToInt32(retriever.ExtractMetadata(MetadataKey.VideoWidth));
            _sourceBitrate = Convert.ToDouble(retriever.ExtractMetadata(MetadataKey.Bitrate));
            retriever.Release();

            // The below logic says constrain on the smaller side and protect aspect ratio

            if (_sourceHeight < _sourceWidth)
            {
                // For media that has height < width (landscape)
                _targetHeight = Math.Min(_sourceHeight, AppSettings.TargetVideoResolution);
                // The factor is at least 1 because the target side is never larger than the source
                // side; taking a target of 720, a 1920x1080 source gives height 720, factor 1.5
                // and width ceil(1920 / 1.5) = 1280.
                var scaleFactor = (float)_sourceHeight / (float)_targetHeight;
                _targetWidth = (int)Math.Ceiling((float)_sourceWidth / scaleFactor);
            }
            else
            {
                // For media that has width < height (portrait)
                _targetWidth = Math.Min(_sourceWidth, AppSettings.TargetVideoResolution);
                // Square sources also take this branch, since their height equals their width;
                // with a target of 720, a 1080x1920 source gives width 720, factor 1.5 and height
                // 1280.
                var scaleFactor = (float)_sourceWidth / (float)_targetWidth;
                _targetHeight = (int)Math.Ceiling((float)_sourceHeight / scaleFactor);
            }

            MediaFormat format = MediaFormat.CreateVideoFormat("video/avc", _targetWidth, _targetHeight);
            format.SetInteger(MediaFormat.KeyBitRate, AppSettings.TargetBitrate);
            format.SetInteger(MediaFormat.KeyFrameRate, AppSettings.TargetVideoFrameRate);
            format.SetInteger(MediaFormat.KeyIFrameInterval, AppSettings.TargetVideoIFrameInterval);

            return format;
        }
    }

    /// <summary>
    /// Input to DoVideoCompression: the content URI to read, and the file details whose Name names
    /// the output file and appears in dialogs and progress text.
    /// </summary>
    public struct VideoCompressionParamsDroid
    {
        public Android.Net.Uri FileUri { get; set; }
        public FileDetails FileDetails { get; set; }
    }
}
