using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using Location = Android.Locations.Location;
using Android.Media;
using Android.Util;
using Java.Interop;
using Mellatra.Core.Application.Exceptions;
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Infrastructure.Loggers.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mindscape.Raygun4Net;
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

    private const string LiTr = "com/solrolin/android/litr/MediaTransformer";

    /// <summary>A new job for a new customer, made and saved as the program makes one.</summary>
    private JobEntity NewJob(string customerName) => Device.Run(async () =>
    {
        var customer = new CustomerEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Customers.Add(customer);
        CustomerHelper.InitNewCustomer(customer);
        customer.CustomerName = customerName;
        var job = await JobRequests.CreateNewJob(customer, null);
        Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer, job }));
        return job;
    }).Result;

    /// <summary>A new note on a new job, with the file picked in the gallery that its "pick from library" opens.</summary>
    private JobNoteDetailViewModel PickForJobNote(string file)
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Harbour Dairy"));
        var note = Device.Run(() => new JobNoteDetailViewModel(AppContext.Current.MainViewModel.Workspace));
        Device.Run(() => note.AddNew(job));
        Device.Run(note.AddNewNoteAttachment);
        Device.Screen();
        Device.Tap(Device.Run(() => AppStrings.PickPhotoFromLibrary));
        JavaSide.ClearCalls();
        Device.Run(() => ActivityThread.DeliverResult(MainActivity.Instance, 0, Result.Ok, new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(file)))));
        Device.WaitForIdle();
        return note;
    }

    [Fact]
    public void Job25_VideoCompression_PickedVideoIsCompressedAndSavedAsTheNoteAttachment()
    {
        var file = MakeMp4(1280, 720, 2);

        var note = PickForJobNote(file);

        var format = (MediaFormat)Assert.Single(JavaSide.CallsTo(LiTr), c => c.Name == "transform").Arguments[3];
        // 1280x720 landscape: the shorter side capped at 480, the width kept in proportion (853.3 rounded up).
        Assert.Equal(("video/avc", 854, 480, AppSettings.TargetBitrate), (format.GetString(MediaFormat.KeyMime),
            format.GetInteger(MediaFormat.KeyWidth), format.GetInteger(MediaFormat.KeyHeight), format.GetInteger(MediaFormat.KeyBitRate)));
        var attachment = (JobNoteAttachmentEntity)Assert.Single(note.Note.NoteAttachments);
        Assert.Equal(("clip.mp4", (int?)new FileInfo(file).Length), (attachment.FileName, attachment.FileSize));
        Device.Run(note.Save);
        Device.WaitForIdle();
        var stored = Assert.Single(fixture.Stored("JobNoteAttachmentEntity"), a => a.Value<string>("JobNoteId") == note.Note.Id.ToString());
        Assert.Equal("clip.mp4", stored.Value<string>("FileName"));
        var downloaded = fixture.Run(() => AppContext.GetService<INoteService>().DownloadAttachmentAsync(NoteType.Job, Guid.Parse(stored.Value<string>("Id")), "clip.mp4"));
        Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(downloaded));
    }

    [Fact]
    public void VideoCompression_OverTheSizeLimit_IsRefusedWithTheSizeMessageBeforeAnyTransform()
    {
        var file = MakeMp4(720, 1280, 60);
        using (var stream = File.OpenWrite(file))
            stream.SetLength(AppSettings.MaximumEstimatedCompressedSize + 1);

        var note = PickForJobNote(file);

        Assert.Contains(Device.Run(() => string.Format(AppStrings.NoteAttachmentSizeError, AppSettings.MaximumAttachmentSize / 1024 / 1024)), Device.Screen());
        Device.Tap(AppStrings.OK);
        Assert.Empty(note.Note.NoteAttachments);
        var calls = JavaSide.CallsTo(LiTr);
        Assert.DoesNotContain(calls, c => c.Name == "transform");
        Assert.Contains(calls, c => c.Name == "release");
        // Portrait source: the width is the capped side.
        var estimate = (MediaFormat)calls.Single(c => c.Name == "getEstimatedTargetVideoSize").Arguments[1];
        Assert.Equal((480, 854), (estimate.GetInteger(MediaFormat.KeyWidth), estimate.GetInteger(MediaFormat.KeyHeight)));
        Device.Run(note.CancelAdd);
        Device.WaitForIdle();
    }

    [Fact]
    public void VideoCompression_OnAPhoneWithoutLiTr_ShowsTheErrorAndGivesNoVideo()
    {
        var file = MakeMp4(640, 480, 1);
        JavaSide.Provide(LiTr, _ => throw new Java.Lang.ClassNotFoundException("com.solrolin.android.litr.MediaTransformer"));
        try
        {
            var task = Device.Run(() => new VideoCompressionService(ServiceManager.UserInterfaceService).DoVideoCompression(new VideoCompressionParamsDroid
            {
                FileUri = Android.Net.Uri.FromFile(new Java.IO.File(file)),
                FileDetails = new FileDetails { Name = "clip.mp4", Size = new FileInfo(file).Length },
            }));
            Assert.Equal(((string)null, (byte[])null), task.Result);
        }
        finally
        {
            JavaSide.Withdraw(LiTr);
        }
        Assert.Contains(Device.Run(() => AppStrings.UnhandledExceptionMessage), Device.Screen());
        Device.Tap(AppStrings.OK);
        // The busy indicator went with the error: no dialog is left over the screen.
        Assert.Equal(0, Device.Run(() => Android.App.Dialog.Showing.Count));
    }

    [Fact]
    public void BusyIndicator_ANestedShowGoesOnUnderTheShownDialog_AndTheLastHideClosesIt()
    {
        var busy = Device.Run(() => AppContext.GetService<IBusyIndicatorService>());
        Assert.True(Device.Run(() => busy.ShowAsync("Outer")).Wait(TimeSpan.FromSeconds(10)));
        // Start trial's indicator is still up when an onboarding step shows its own (the dialog shows no second time).
        Assert.True(Device.Run(() => busy.ShowAsync("Inner")).Wait(TimeSpan.FromSeconds(10)));
        Device.Run(busy.HideAsync).Wait();
        Assert.Contains("Outer", Device.Screen());
        Device.Run(busy.HideAsync).Wait();
        Assert.DoesNotContain("Outer", Device.Screen());
    }

    [Fact]
    public void Alerts_QueuedOnesShowOneAtATime_AsEachIsAnsweredWithOk()
    {
        Device.Run(() =>
        {
            ServiceManager.UserInterfaceService.Alert("First");
            ServiceManager.UserInterfaceService.Alert("Second");
            ServiceManager.UserInterfaceService.Alert("Third");
        });
        Device.Screen();
        Device.Tap(AppStrings.OK);
        Assert.Equal(1, Device.Run(() => Android.App.Dialog.Showing.Count));
        Assert.Contains("Second", Device.Screen());
        Device.Tap(AppStrings.OK);
        Assert.Contains("Third", Device.Screen());
        Device.Tap(AppStrings.OK);
        Assert.Equal(0, Device.Run(() => Android.App.Dialog.Showing.Count));
    }

    [Fact]
    public void AlertAsync_ClosedWithBack_AnswersItsCallerWithFalse()
    {
        var answer = Device.Run(() => ServiceManager.UserInterfaceService.AlertAsync("Title", "Closed with back"));
        Device.Back();
        Assert.True(answer.Wait(TimeSpan.FromSeconds(10)));
        Assert.False(answer.Result);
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
    public void Job26_ScreenshotOcclusion_SwitchedOnInTheEnvironmentEditor_SignInReachesTheDashboardAndScreensAreTagged()
    {
        fixture.SignOut();
        var editor = Device.Run(() => new EnvironmentEditorViewModel());
        int logged;
        lock (Log.Lines)
            logged = Log.Lines.Count;
        try
        {
            Device.Run(() =>
            {
                editor.DisableAPIFeatureToggle = true;
                editor.Features.Single(f => f.Feature == Feature.CaldeTra).IsEnabled = true;
                editor.Save();
            });
            fixture.SignIn();
            Assert.IsType<WorkshopViewModel>(Device.Run(() => Device.CurrentPage?.BindingContext));
        }
        finally
        {
            Device.Run(() =>
            {
                editor.DisableAPIFeatureToggle = false;
                FeatureToggleHelper.ResetLocalFeatureToggles();
                ServiceManager.CaldeTraService.CancelRecording();
            });
        }
        List<string> lines;
        lock (Log.Lines)
            lines = Log.Lines.Skip(logged).ToList();
        Assert.Contains($"I/CaldeTra: user identity {ProgramFixture.Email}", lines, StringComparer.OrdinalIgnoreCase);
        Assert.Contains("I/CaldeTra: screen name tagged: Dashboard", lines);
    }

    /// <summary>The view model of the native page on top.</summary>
    private T OnScreen<T>() where T : class => Device.Run(() => (Device.CurrentPage as NativeContentPage)?.ViewModel as T);

    [Fact]
    public void Job23_TrackingAndTimerNotification_BackgroundFixReachesTheServerAndTheTappedTimerOpensItsJob()
    {
        fixture.SignIn();
        var workspace = Device.Run(() => AppContext.Current.MainViewModel.Workspace);
        var job = NewJob("Harbour Bakery");
        var timer = Device.Run(() => new JobTimerViewModel(workspace));
        Device.Run(() => timer.AddNew(job, null));
        Device.WaitForIdle();
        Device.Run(timer.Done);
        Device.WaitForIdle();
        var posted = Assert.Single(new NotificationManager().ActiveNotifications, n => n.Notification.ContentTitle == job.JobNumber + " (Harbour Bakery)").Notification;
        Assert.Equal(("jobtimer_local_notification", true), (posted.ChannelId, posted.Flags.HasFlag(NotificationFlags.OngoingEvent)));

        // In the background the fix comes through the background tracker's broadcast, not the foreground callback.
        Device.Home();
        Assert.Contains(FusedLocationProviderClient.Requests, r => r.Target is PendingIntent && r.Request.IntervalMillis == 600000);
        Device.Run(() => LocationManager.SetLocation(new Location("fused") { Latitude = -33.8688, Longitude = 151.2093, Speed = 2.5f, Bearing = 90, Accuracy = 12 }));
        Device.WaitForIdle();
        var me = Device.Run(() => AppContext.Current.StaffMember.LoginId);
        var logged = Assert.Single(Device.Run(SystemRequests.GetCompanyStaffLocationInfo).Result, l => l.LoginId == me);
        Assert.Equal((-33.8688, 151.2093, 2.5, 90.0, 12.0), (logged.Latitude, logged.Longitude, logged.Speed, logged.Course, logged.Accuracy));

        // On the home screen the shade shows the timer's notification; a tap on it opens the job.
        Assert.Contains($"notification \"{posted.ContentTitle}\"", Device.Screen());
        Device.Tap(posted.ContentTitle);
        var detail = OnScreen<JobDetailViewModel>();
        Assert.Equal(job.Id, detail?.Job.Id);
        Assert.Contains(FusedLocationProviderClient.Requests, r => r.Target is LocationCallback);
        Device.Back();
    }

    [Fact]
    public void Job24_LinksAndSharedFiles_LinkOpensConnectionsAndASharedFileReachesTheAttachScreen()
    {
        fixture.SignIn();
        Intent Link(string url) => new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddCategory(Intent.CategoryBrowsable);

        // Only the paths the app link filter lists open the app; other links on its hosts stay with the browser.
        Assert.Null(Device.Open(Link("https://go.tradesapp.example/invoices")));
        Assert.IsType<AppLinkActivity>(Device.Open(Link("https://go.tradesapp.example/connections")));
        Assert.IsType<ConnectionsListViewModel>(Device.Run(() => Device.CurrentPage?.BindingContext));
        Device.Back();

        // A file another app shares: its provider names it without an extension, the program adds one from its type.
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "meter-reading");
        File.WriteAllBytes(file, "%PDF-1.4 meter reading"u8.ToArray());
        var uri = Android.Net.Uri.Parse("content://com.example.files/documents/41");
        ContentResolver.AddContent(uri, file, "application/pdf");
        Assert.IsType<SendToActivity>(Device.Open(new Intent(Intent.ActionSend).SetType("application/pdf").PutExtra(Intent.ExtraStream, uri)));
        Assert.Equal("meter-reading.pdf", OnScreen<AttachFileViewModel>()?.FileName);
        Assert.Contains("Attach file to customer", Device.Screen());
        Device.Tap("Cancel");

        // A shared image keeps the name cleaned of characters a file name cannot hold after it is shrunk.
        var image = Path.Combine(Directory.CreateTempSubdirectory().FullName, "site:plan");
        using (var bitmap = new SkiaSharp.SKBitmap(4, 4))
            File.WriteAllBytes(image, bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray());
        var imageUri = Android.Net.Uri.Parse("content://com.example.files/images/42");
        ContentResolver.AddContent(imageUri, image, "image/png");
        Device.Open(new Intent(Intent.ActionSend).SetType("image/png").PutExtra(Intent.ExtraStream, imageUri));
        Device.Screen();
        Assert.Equal("site-plan.png", OnScreen<AttachFileViewModel>()?.FileName);
        Device.Tap("Cancel");
    }

    [Fact]
    public void Job27_ErrorReporting_ReportCarriesTagsAndAppDataAndLogLinesAreKept()
    {
        var sent = RaygunMauiClient.Current.SentMessages;
        var before = sent.Count;

        Device.Run(() => AppContext.GetService<Mellatra.Core.IExceptionService>().SendExceptionInBackground(new InvalidOperationException("job 27 failure"), ["Job27"]));

        var report = Assert.Single(sent.Skip(before));
        Assert.Contains("job 27 failure", report.Details.Error);
        Assert.Contains(Log.Lines, l => l.StartsWith("I/Raygun:") && l.Contains("job 27 failure") && l.Contains("Job27"));
        Assert.Contains("Job27", report.Details.Tags);
        Assert.Contains(nameof(ExceptionTags.HandledException), report.Details.Tags);
        Assert.True(report.Details.UserCustomData.Contains("UserActionLog"));

        var log = AppContext.GetService<IPersistentLogClient>();
        log.LogAsync("exception", null, "job 27 line").Wait();
        var file = Directory.GetFiles(Path.Combine(AppContext.GetService<Mellatra.Core.Infrastructure.Files.Interfaces.IFileService>().GetCacheDirectory(), "logs", "exception"), "log.txt").Single();
        Assert.Contains("job 27 line", File.ReadAllText(file));
        log.Clear();
        Assert.False(File.Exists(file));

        // An exception that escapes the app on the main looper reaches the crash client, as the app's settings ask.
        Device.Run(() => new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => throw new InvalidOperationException("job 27 escaped")));
        Device.WaitForIdle();
        Assert.Contains(sent, m => m.Details.Error.Contains("job 27 escaped"));
    }

    [Fact]
    public void ErrorReport_SentInTheBackground_NamesTheUserTheInactiveStateAndTheBreadcrumbsOfLeaving()
    {
        fixture.SignIn();
        var sent = RaygunMauiClient.Current.SentMessages;
        RaygunMessage Report(string what)
        {
            var before = sent.Count;
            Device.Run(() => ServiceManager.Current.ExceptionService.SendExceptionInBackground(new InvalidOperationException(what)));
            return Assert.Single(sent.Skip(before));
        }

        var active = Report("in the foreground");
        Device.Home();
        RaygunMessage inactive;
        try
        {
            inactive = Report("in the background");
        }
        finally
        {
            Device.Open(new Intent(Device.Application, typeof(MainActivity)));
        }

        var (me, company) = Device.Run(() => (AppContext.Current.StaffMember.LoginId.ToString(), AppContext.Current.CompanyInfo.Id.ToString()));
        Assert.Equal((me, false), (active.Details.User?.Identifier, active.Details.User?.IsAnonymous));
        Assert.Equal(company, active.Details.UserCustomData["CompanyId"]);
        Assert.Contains(nameof(ExceptionTags.MellatraCustomer), active.Details.Tags);
        Assert.Contains(nameof(ExceptionTags.ApplicationStateActive), active.Details.Tags);
        Assert.Contains(nameof(ExceptionTags.ApplicationStateInactive), inactive.Details.Tags);
        Assert.DoesNotContain(nameof(ExceptionTags.ApplicationStateActive), inactive.Details.Tags);
        Assert.Contains(inactive.Details.Breadcrumbs, b => b.Message == "***To Background***");
    }
}
