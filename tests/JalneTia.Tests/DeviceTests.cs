using Android.Media;
using Java.Interop;
using Mellatra.Core.Application.Exceptions;
using Mellatra.Core.Infrastructure.Loggers.Interfaces;
using Raygun4Maui;
using Xam.Plugin.SolroLin.LiTr;
using Xunit;

namespace JalneTia.Tests;

/// <summary>The device-side jobs (map, location, links, video, occlusion, error reports) on the running program.</summary>
[Collection(ProgramCollection.Name)]
public class DeviceTests(ProgramFixture fixture)
{
    private Host.Device Device => fixture.Device;

    /// <summary>A minimal MP4 (ftyp, moov with mvhd and one video trak/tkhd) of the given size and length.</summary>
    private static string MakeMp4(int width, int height, int seconds)
    {
        static byte[] Box(string type, params byte[][] parts)
        {
            var body = parts.SelectMany(p => p).ToArray();
            return BE(8 + body.Length).Concat(type.Select(c => (byte)c)).Concat(body).ToArray();
        }
        static byte[] BE(int v) => [(byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v];
        var mvhd = Box("mvhd", new byte[12], BE(1000), BE(seconds * 1000), new byte[80]);
        var tkhd = Box("tkhd", new byte[4 + 20 + 8 + 8 + 36], BE(width << 16), BE(height << 16));
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "clip.mp4");
        File.WriteAllBytes(file, Box("ftyp", "isom"u8.ToArray(), BE(0)).Concat(Box("moov", mvhd, Box("trak", tkhd))).ToArray());
        return file;
    }

    private (string, byte[]) Compress(string file, long estimate)
    {
        const string litr = "com/solrolin/android/litr/MediaTransformer";
        JavaSide.Provide(litr, call =>
        {
            if (call.Name == "getEstimatedTargetVideoSize")
                return estimate;
            if (call.Name == "transform")
            {
                // The Java side encodes and reports back through the listener, as LiTr does.
                File.WriteAllBytes((string)call.Arguments[2], new byte[2048]);
                var listener = (ITransformationListener)call.Arguments[5];
                listener.OnStarted((string)call.Arguments[0]);
                listener.OnCompleted((string)call.Arguments[0], null);
            }
            return null;
        });
        JavaSide.ClearCalls();
        try
        {
            var task = Device.Run(() => new VideoCompressionService(ServiceManager.UserInterfaceService).DoVideoCompression(new VideoCompressionParamsDroid
            {
                FileUri = Android.Net.Uri.FromFile(new Java.IO.File(file)),
                FileDetails = new FileDetails { Name = "clip.mp4", Size = new FileInfo(file).Length },
            }));
            Assert.True(task.Wait(10000));
            return task.Result;
        }
        finally
        {
            JavaSide.Withdraw(litr);
            Device.WaitForIdle();
        }
    }

    [Fact]
    public void Job25_VideoCompression_TransformRequestCarriesSourceTargetAndComputedFormat()
    {
        var file = MakeMp4(1280, 720, 2);

        var (name, bytes) = Compress(file, 1_000_000);

        var transform = Assert.Single(JavaSide.CallsTo("com/solrolin/android/litr/MediaTransformer"), c => c.Name == "transform");
        Assert.Equal(file, ((Android.Net.Uri)transform.Arguments[1]).Path);
        Assert.Equal(Path.Combine(AppContext.Current.TempDirectory, "clip.mp4"), transform.Arguments[2]);
        var format = (MediaFormat)transform.Arguments[3];
        // 1280x720 landscape: the shorter side capped at 480, the width kept in proportion (853.3 rounded up).
        Assert.Equal(("video/avc", 854, 480), (format.GetString(MediaFormat.KeyMime), format.GetInteger(MediaFormat.KeyWidth), format.GetInteger(MediaFormat.KeyHeight)));
        Assert.Equal(AppSettings.TargetBitrate, format.GetInteger(MediaFormat.KeyBitRate));
        Assert.Equal(("clip.mp4", 2048), (name, bytes.Length));
        Assert.Contains(JavaSide.CallsTo("com/solrolin/android/litr/MediaTransformer"), c => c.Name == "release");
    }

    [Fact]
    public void VideoCompression_EstimateOverTheLimit_IsRefusedBeforeAnyTransform()
    {
        var (name, bytes) = Compress(MakeMp4(720, 1280, 60), AppSettings.MaximumEstimatedCompressedSize + 1);

        Assert.Null(name);
        Assert.Null(bytes);
        var calls = JavaSide.CallsTo("com/solrolin/android/litr/MediaTransformer").Select(c => c.Name).ToList();
        Assert.DoesNotContain("transform", calls);
        Assert.Contains("release", calls);
        // Portrait source: the width is the capped side.
        var estimate = JavaSide.CallsTo("com/solrolin/android/litr/MediaTransformer").Single(c => c.Name == "getEstimatedTargetVideoSize");
        Assert.Equal((480, 854), (((MediaFormat)estimate.Arguments[1]).GetInteger(MediaFormat.KeyWidth), ((MediaFormat)estimate.Arguments[1]).GetInteger(MediaFormat.KeyHeight)));
    }

    [Fact]
    public void Job26_ScreenshotOcclusion_CaldeTraServiceReachesTheBinding()
    {
        const string caldeTra = "com/caldetra/CaldeTra";
        JavaSide.Provide(caldeTra, _ => null);
        JavaSide.ClearCalls();
        try
        {
            Device.Run(() =>
            {
                var service = ServiceManager.Current.CaldeTraService;
                service.CancelRecording();
                service.TagScreenName("Before");          // not started: nothing reaches Java
                service.Init();
                service.SetDimensions(Guid.Empty, 5, 7, "AU", true, new TestGroup("ab", 2));
                service.TagScreenName("CustomerList");
                service.CancelRecording();
                service.TagScreenName("After");           // cancelled: nothing reaches Java
            });
        }
        finally
        {
            JavaSide.Withdraw(caldeTra);
        }

        var calls = JavaSide.CallsTo(caldeTra).Select(c => $"{c.Name}({string.Join(",", c.Arguments)})").ToList();
        Assert.Equal(new[]
        {
            $"startWithKey({ConfigurationHelper.CaldetraAppKey})", "setAutomaticScreenNameTagging(False)",
            $"setUserProperty(CompanyId,{Guid.Empty})", "setUserProperty(CompanySize,5)", "setUserProperty(IndustryId,7)",
            "setUserProperty(CountryCode,AU)", "setUserProperty(IsAdmin,True)", "setUserProperty(TestGroup,AB Group 2)",
            "tagScreenName(CustomerList)", "setMultiSessionRecord(False)", "cancelCurrentSession()",
        }, calls);
    }

    [Fact]
    public void Job27_ErrorReporting_ReportCarriesTagsAndAppDataAndLogLinesAreKept()
    {
        var sent = RaygunMauiClient.Current.SentMessages;
        var before = sent.Count;

        Device.Run(() => AppContext.GetService<Mellatra.Core.IExceptionService>().SendExceptionInBackground(new InvalidOperationException("job 27 failure"), ["Job27"]));

        var report = Assert.Single(sent.Skip(before));
        Assert.Contains("job 27 failure", report.Details.Error);
        Assert.Contains("Job27", report.Details.Tags);
        Assert.Contains(nameof(ExceptionTags.HandledException), report.Details.Tags);
        Assert.True(report.Details.UserCustomData.Contains("UserActionLog"));

        var log = AppContext.GetService<IPersistentLogClient>();
        log.LogAsync("exception", null, "job 27 line").Wait();
        var file = Directory.GetFiles(Path.Combine(AppContext.GetService<Mellatra.Core.Infrastructure.Files.Interfaces.IFileService>().GetCacheDirectory(), "logs", "exception"), "log.txt").Single();
        Assert.Contains("job 27 line", File.ReadAllText(file));
        log.Clear();
        Assert.False(File.Exists(file));
    }
}
