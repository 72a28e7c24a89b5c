/*
 * Drives the app's office features end to end against the API server the fixture runs. Each test
 * signs in, builds its own records through MellatraDomainContext or the app's view models, and
 * then acts in one of two ways: by calling view model members inside Device.Run, or by tapping and
 * typing on the rendered screen. It then checks the view models, the screen text and the records
 * the fixture reports as stored under an entity name. Tests that change shared state put it back
 * before they end, some of them in finally blocks. That shared state includes system options, the
 * API URL, the company name and the store's company record.
 */
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.Application.Email.Interfaces;
using JalneTia.Common.Application.Referrals.Interfaces;
using JalneTia.Common.Params;
using JalneTia.Common.Results;
using JalneTia.Common.Services.Settings;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Freemium.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Application.Tasks.Enumerations;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// The office jobs (10-22) through the program's own view models against the API server stand-in, and the rules
/// they rest on (attachment limits, price group pricing, trial and overdue-subscription limits).
/// </summary>
[Collection(ProgramCollection.Name)]
public class OfficeTests(ProgramFixture fixture)
{
    /// <summary>
    /// Read from the fixture on every access, so each test in the collection acts through the
    /// fixture's device.
    /// </summary>
    private Host.Device Device => fixture.Device;

    /// <summary>
    /// Read on the device from the main view model at each access; the view models built in these
    /// tests take it as their workspace.
    /// </summary>
    private IWorkspace Workspace => Device.Run(() => AppContext.Current.MainViewModel.Workspace);

    /// <summary>
    /// The app's own idea of today, read on the device, so appointment and timesheet times are
    /// built on the same day the app loads.
    /// </summary>
    private DateTime Today => Device.Run(() => AppContext.Current.GetToday());

    /// <summary>A job for a new customer, saved through the domain context.</summary>
    private JobEntity NewJob(string description) => fixture.Run(async () =>
    {
        // The customer is added to the context before InitNewCustomer runs and before its name is
        // set, and the job is added before its Customer is assigned; both are then submitted in
        // one SubmitChanges call.
        var customer = new CustomerEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Customers.Add(customer);
        CustomerHelper.InitNewCustomer(customer);
        customer.CustomerName = ProgramFixture.Unique("Customer of " + description);
        var job = new JobEntity { Id = Guid.NewGuid(), Description = description };
        MellatraDomainContext.Default.Jobs.Add(job);
        job.Customer = customer;
        // A failed save stops the test here, so no later step works on a job that was never
        // stored.
        Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer, job }));
        return job;
    });

    /// <summary>An invoice to the customer of a new job, saved through the domain context.</summary>
    private InvoiceEntity NewInvoice(string description)
    {
        // The job is made only for its customer: the invoice is addressed to that customer and the
        // job itself is not used again.
        var job = NewJob(ProgramFixture.Unique(description));
        return fixture.Run(async () =>
        {
            // The invoice uses DateTime.Today rather than the app's today, and its due date is 14
            // days after its invoice date.
            var invoice = new InvoiceEntity { Id = Guid.NewGuid(), InvoiceNumber = ProgramFixture.Unique("INV"), InvoiceDate = DateTime.Today, DueDate = DateTime.Today.AddDays(14) };
            MellatraDomainContext.Default.Invoices.Add(invoice);
            invoice.Customer = job.Customer;
            // Only the invoice is submitted, because NewJob has already saved the customer it
            // points to.
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { invoice }));
            return invoice;
        });
    }

    private SupplierEntity NewSupplier(string name) => fixture.Run(async () =>
    {
        var supplier = new SupplierEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Suppliers.Add(supplier);
        SupplierHelper.InitNewSupplier(supplier);
        supplier.SupplierName = ProgramFixture.Unique(name);
        Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { supplier }));
        return supplier;
    });

    /// <summary>
    /// The messages are copied into a list on the device, so the assertions read a fixed snapshot
    /// rather than the live error collection.
    /// </summary>
    private List<string> ValidationMessages(ValidationObject entity) => Device.Run(() => entity.ValidationErrors.Select(e => e.ErrorMessage).ToList());

    /// <summary>A quick files note for the job opened on the files picked (as NoteManager opens it), once processed.</summary>
    private QuickFilesNoteDetailViewModel FilesNote(Guid jobId, params string[] paths)
    {
        // The parent job id and the file paths are set before ShowModal, so the note has its files
        // to process by the time it is shown.
        var note = Device.Run(() =>
        {
            var viewModel = (QuickFilesNoteDetailViewModel)AppContext.GetService<IRouteService>().GetViewModel("/quicknote/file");
            viewModel.ParentId = jobId;
            viewModel.PendingProcessAssetPaths.AddRange(paths);
            AppContext.GetService<IPageNavigationService>().ShowModal(viewModel, TransitionAnimation.None);
            return viewModel;
        });
        // The wait lets the picked files finish processing, so callers can read each attachment's
        // final LastProcessingState straight away.
        Device.WaitForIdle();
        return note;
    }

    private string NewFile(string name, byte[] data)
    {
        // Each file gets its own new folder under DataDir, so it keeps exactly the name given even
        // when several tests use the same file name.
        var path = Path.Combine(fixture.DataDir, Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
        return path;
    }

    /// <summary>The view model of the page on top (a modal the program opened; a native view's page names it), its screen read.</summary>
    private T OnScreen<T>() where T : class
    {
        // The screen is read first, so the page inspected is the one now on top; callers use a
        // null result to show that a modal has closed.
        Device.Screen();
        // An IView page's ViewModel wins; BindingContext is used only when the page is not an
        // IView or has no view model. Anything that is not a T gives null.
        return Device.Run(() => ((Device.CurrentPage as IView)?.ViewModel ?? Device.CurrentPage?.BindingContext) as T);
    }

    [Fact]
    public void Job10_Scheduler_NewAppointmentIsSavedAndLoadedForTheDayAndStaffMember()
    {
        fixture.SignIn();
        // The first six hex characters of a new Guid make the note text distinct, so the saved
        // appointment can be picked out from others on the same day.
        var marker = "Boiler service " + Guid.NewGuid().ToString("N")[..6];
        var me = Device.Run(() => AppContext.Current.StaffMember.Id);
        var today = Today;
        // A new scheduler for today and the signed-in staff member; its second constructor
        // argument is null here.
        var scheduler = Device.Run(() => new SchedulerViewModel(Workspace, null));
        fixture.Run(() => scheduler.OpenTodayForStaffMemberAsync(me));
        // The task is not awaited: it stays pending while the detail modal is open and is only
        // waited on after Save, once the modal is done.
        var adding = Device.Run(() => scheduler.AddNewAsync());
        var detail = OnScreen<ScheduleItemDetailViewModel>();
        Assert.NotNull(detail);
        Assert.True(Device.Run(() =>
        {
            detail.ScheduleItem.Notes = marker;
            // The appointment runs from 10:00 to 12:00 on the app's today; the reloaded copy is
            // later checked for the 10:00 start.
            detail.ScheduleItem.NullableStartTime = today.AddHours(10);
            detail.ScheduleItem.NullableEndTime = today.AddHours(12);
            return detail.Save();
        }));
        adding.Wait();
        Device.WaitForIdle();

        // A second scheduler loads the day afresh, so the assertions check the saved appointment
        // rather than the first scheduler's in-memory list.
        var reopened = Device.Run(() => new SchedulerViewModel(Workspace, null));
        fixture.Run(() => reopened.OpenTodayForStaffMemberAsync(me));
        // Exactly one appointment may carry the marker; a duplicate save or a missing one fails
        // here.
        var appointment = Assert.Single(reopened.Appointments.OfType<ScheduleItemEntity>(), a => a.Notes == marker);
        Assert.Equal(me, appointment.StaffMemberId);
        Assert.Equal(today.AddHours(10), appointment.StartTime);
        Assert.Equal(SchedulerViewMode.Day, reopened.ViewMode);

        // The day view draws it, and a tap on it there opens it.
        Device.Screen();
        // The tap finds the appointment by its note text, which only succeeds if the day view has
        // drawn it.
        Device.Tap(marker);
        var opened = OnScreen<ScheduleItemDetailViewModel>();
        Assert.Equal(appointment.Id, Device.Run(() => opened?.ScheduleItem.Id));
        // Working hours moved on to start at the old end are taken up when the day shows again.
        var errors = Device.Messages.Count;
        var options = Device.Run(() => AppContext.Current.SystemOptions);
        // The tuple swap moves the start to the old end and the end three further on; for example,
        // 8 and 17 become 17 and 20.
        Device.Run(() => (options.WorkingDayStart, options.WorkingDayEnd) = (options.WorkingDayEnd, options.WorkingDayEnd + 3));
        // Cancelling the detail brings the day view back, which is when it reads the changed
        // working hours.
        Device.Run(() => opened.Cancel());
        Device.WaitForIdle();
        // The option changes were never submitted; reverting them in the context keeps the other
        // tests on the original hours.
        Device.Run(() => MellatraDomainContext.Default.RevertEntity(options));
        Assert.DoesNotContain(Device.Messages.Skip(errors), m => m.StartsWith("app error"));
        // The reopened scheduler is dismissed before the first one, in the reverse order of
        // opening.
        fixture.Run(() => reopened.DismissModalViewAsync());
        fixture.Run(() => scheduler.DismissModalViewAsync());
    }

    [Fact]
    public void Scheduler_TheDaysAppointmentsComeWithTheirJobsAndTheJobsCustomers()
    {
        fixture.SignIn();
        var job = NewJob("Scheduled visit");
        var me = Device.Run(() => AppContext.Current.StaffMember);
        var visit = fixture.Run(async () =>
        {
            // The visit runs from 14:00 to 15:00 on the app's today and is tied to the new job and
            // the signed-in staff member before it is submitted.
            var visit = new ScheduleItemEntity { Id = Guid.NewGuid(), StartTime = Today.AddHours(14), EndTime = Today.AddHours(15), CreatedOn = DateTime.Now };
            MellatraDomainContext.Default.ScheduleItems.Add(visit);
            visit.Job = job;
            visit.StaffMember = me;
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { visit }));
            return visit;
        });

        // The scheduler's day holds the appointment's job and the job's customer, for the appointment screen to name.
        var day = fixture.Run(() => SchedulerRequests.GetScheduleItems(Today, Today.AddDays(1)));
        Assert.Contains(day.ScheduleItems, a => a.Id == visit.Id);
        Assert.Contains(day.Jobs, j => j.Id == job.Id);
        // Exactly one customer row matches the job's customer id, and it carries the name NewJob
        // gave it.
        Assert.Equal(job.Customer.CustomerName, Assert.Single(day.Customers, c => c.Id == job.CustomerId).CustomerName);

        // A later load of recurring jobs keeps the staff on those loaded before it.
        RecurringJobListData Recurring() => new RecurringJobListData { RecurringJobs = [new RecurringJobEntity { Id = Guid.NewGuid() }], RecurringJobStaffMembers = [] };
        var (earlier, later) = (Recurring(), Recurring());
        // Only the earlier list gets a staff row, linking its job to the signed-in staff member.
        earlier.RecurringJobStaffMembers.Add(new RecurringJobStaffMemberEntity { Id = Guid.NewGuid(), RecurringJobId = earlier.RecurringJobs[0].Id, StaffMemberId = me.Id });
        Device.Run(() => earlier.AttachToDomainContext(MellatraDomainContext.Default));
        Device.Run(() => later.AttachToDomainContext(MellatraDomainContext.Default));
        // After the later, staff-free list is attached, the earlier job must still show its one
        // staff row.
        Assert.Single(Device.Run(() => earlier.RecurringJobs[0].RecurringJobStaffMembers.ToList()));
        Device.Run(() =>
        {
            // These rows were attached but never saved; detaching them takes them out of the
            // shared default context again.
            MellatraDomainContext.Default.RecurringJobStaffMembers.DetachAll(earlier.RecurringJobStaffMembers);
            MellatraDomainContext.Default.RecurringJobs.DetachAll(earlier.RecurringJobs.Concat(later.RecurringJobs));
        });
    }

    [Fact]
    public void Scheduler_ATaskAddedFromANewAppointmentToThePickedJobIsSavedAndSelectedOnIt()
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Radiator service"));
        var me = Device.Run(() => AppContext.Current.StaffMember.Id);
        var scheduler = Device.Run(() => new SchedulerViewModel(Workspace, null));
        fixture.Run(() => scheduler.OpenTodayForStaffMemberAsync(me));
        var adding = Device.Run(() => scheduler.AddNewAsync());
        var detail = OnScreen<ScheduleItemDetailViewModel>();
        // With the server out of reach the job picker's first search finds nothing, and its search box stops the spinner.
        var apiUrl = Device.Run(() => ConfigurationHelper.ApiUrl);
        Device.Run(() => ConfigurationHelper.ApiUrl = "http://127.0.0.1:9");
        Device.Tap(AppStrings.Job);
        // The search box is found as the parent of the search field, and its children are then
        // scanned for the spinner.
        var box = (Android.Views.ViewGroup)((Android.Views.View)Device.Find(AppStrings.SearchForJob, true).Target).Parent;
        // Single requires exactly one ProgressBar in the box; Gone means the spinner was stopped
        // even though the search failed.
        Assert.Equal(Android.Views.ViewStates.Gone, Device.Run(() => Enumerable.Range(0, box.ChildCount).Select(box.GetChildAt).OfType<Android.Widget.ProgressBar>().Single().Visibility));
        // Restored before the picker is opened again, so the second search below reaches the
        // server.
        Device.Run(() => ConfigurationHelper.ApiUrl = apiUrl);
        Device.Back();
        // The job picker's rows name each job's customer.
        Device.Tap(AppStrings.Job);
        Device.Type(AppStrings.SearchForJob, job.Customer.CustomerName);
        // The row is tapped by the customer's name, which only works if the picker's rows show it.
        Device.Tap(job.Customer.CustomerName);
        Assert.Equal(job.Id, Device.Run(() => detail.ScheduleItem.Job?.Id));
        // The task is added from the appointment, which at this point already has the picked job
        // on it.
        Device.Run(detail.AddNewJobTask);
        var newTask = OnScreen<NewJobTaskDetailViewModel>();
        Device.Run(() =>
        {
            newTask.JobTask.DisplayName = "Bleed radiators";
            newTask.Done();
        });
        Device.WaitForIdle();

        // Stored records are JSON objects, so the job id is compared as a string along with the
        // task's name.
        Assert.Contains(fixture.Stored("JobTaskEntity"), t => t.Value<string>("JobId") == job.Id.ToString() && t.Value<string>("DisplayName") == "Bleed radiators");
        // Assert.Same checks that closing the new task returns to the very same appointment detail
        // rather than a new one.
        Assert.Same(OnScreen<ScheduleItemDetailViewModel>(), detail);
        Assert.Equal("Bleed radiators", Device.Run(() => detail.ScheduleItem.JobTask?.DisplayName));
        // The appointment is cancelled, the pending add is then allowed to finish, and only after
        // that is the scheduler dismissed.
        Device.Run(() => detail.Cancel());
        Device.WaitForIdle();
        adding.Wait();
        fixture.Run(() => scheduler.DismissModalViewAsync());
    }

    [Fact]
    public void Scheduler_AConnectionAddedFromANewAppointmentsStaffPickerIsSelectedBesideTheStaffMember()
    {
        fixture.SignIn();
        // A new address for each run, built from six hex characters of a Guid.
        var email = "sub" + Guid.NewGuid().ToString("N")[..6] + "@example.net";
        var me = Device.Run(() => AppContext.Current.StaffMember.Id);
        var scheduler = Device.Run(() => new SchedulerViewModel(Workspace, null));
        fixture.Run(() => scheduler.OpenTodayForStaffMemberAsync(me));
        var adding = Device.Run(() => scheduler.AddNewAsync());
        var detail = OnScreen<ScheduleItemDetailViewModel>();
        var errors = Device.Messages.Count;
        // SelectStaff is passed as a method group and opens the staff picker, where the taps below
        // add a connection by email and go back.
        Device.Run(detail.SelectStaff);
        Device.Screen();
        Device.Tap("AddNewButton");
        Device.Tap(AppStrings.NewAppointmentConnectionTitle);
        Device.Type("EntryField", email);
        Device.Tap("Add");
        Device.Tap("Back");
        // Both are selected, and the staff row draws an avatar for each (the connection's with its badge).
        Assert.Equal(new[] { email, null }, Device.Run(() => detail.StaffMemberEntities.Select(s => s.Id == me ? null : s.Email).OrderBy(e => e == null).ToArray()));
        // No app error may have been logged since the picker opened, including while the avatars
        // were drawn.
        Assert.DoesNotContain(Device.Messages.Skip(errors), m => m.StartsWith("app error"));
        Device.Run(() => detail.Cancel());
        Device.WaitForIdle();
        adding.Wait();
        fixture.Run(() => scheduler.DismissModalViewAsync());
    }

    [Fact]
    public void Scheduler_ANewAppointmentOnTheDayOfOneConnectionIsForThatConnection()
    {
        fixture.SignIn();
        var connection = Device.Run(() =>
        {
            // A pending connection with role id 1, added to the context but never saved; it is
            // reverted at the end of the test.
            var connection = new StaffMemberEntity { Id = Guid.NewGuid(), RoleId = 1, Type = StaffMemberType.PendingConnection, Email = "sub" + Guid.NewGuid().ToString("N")[..6] + "@example.net" };
            MellatraDomainContext.Default.StaffMembers.Add(connection);
            return connection;
        });
        var scheduler = Device.Run(() => new SchedulerViewModel(Workspace, null));
        // The day is opened for the connection rather than for the signed-in member.
        fixture.Run(() => scheduler.OpenTodayForStaffMemberAsync(connection.Id));
        var adding = Device.Run(() => scheduler.AddNewAsync());
        var detail = OnScreen<ScheduleItemDetailViewModel>();
        // The new appointment must start out with the connection whose day it was added from.
        Assert.Equal(connection.Id, Device.Run(() => detail?.ScheduleItem.StaffMember?.Id));
        Device.Run(() => detail.Cancel());
        Device.WaitForIdle();
        adding.Wait();
        fixture.Run(() => scheduler.DismissModalViewAsync());
        Device.Run(() => MellatraDomainContext.Default.RevertEntity(connection));
    }

    [Fact]
    public void Job11_Timesheets_EntryIsTotalledUnderItsDay()
    {
        fixture.SignIn();
        var marker = "Fitted radiators " + Guid.NewGuid().ToString("N")[..6];
        // Fourteen days back is exactly two weeks, which the two MoveToPreviousWeek calls below
        // reach.
        var day = Today.AddDays(-14);
        Device.Run(() =>
        {
            var detail = AppContext.GetViewModel<TimesheetEntryDetailViewModel>(Workspace);
            detail.AddNew(day);
            detail.TimesheetEntry.Notes = marker;
            detail.TimesheetEntry.NullableStartTime = day.AddHours(9);
            // 9:00 to 11:30 makes 2.5 hours, the duration and day total checked below.
            detail.TimesheetEntry.NullableEndTime = day.AddHours(11.5);
            detail.Done();
        });
        Device.WaitForIdle();

        var timesheets = Device.Run(() => AppContext.GetViewModel<TimesheetsViewModel>(Workspace));
        // Each load and each week move is followed by WaitForIdle, so every week has finished
        // loading before the next move.
        Device.Run(() => timesheets.LoadDefaultData());
        Device.WaitForIdle();
        Device.Run(() => timesheets.MoveToPreviousWeek());
        Device.WaitForIdle();
        Device.Run(() => timesheets.MoveToPreviousWeek());
        Device.WaitForIdle();
        var summary = Assert.Single(timesheets.Days, d => d.Date == day);
        var entry = Assert.Single(summary.TimesheetEntries, e => e.Notes == marker);
        Assert.Equal(2.5, entry.Duration);
        Assert.Equal(2.5, summary.Total);
        // The day's Total counts the 2.5 hours while BillableTotal stays 0 for this entry.
        Assert.Equal(0, summary.BillableTotal);
        // The timesheet shows the whole week the day falls in, seven days.
        Assert.Equal(7, timesheets.Days.Count);
    }

    [Fact]
    public void Timesheets_AStartTimePickedInTheTimeDialogIsSetOnTheEntry()
    {
        fixture.SignIn();
        Device.Tap("More");
        Device.Tap("Timesheets");
        Device.Tap("FloatingActionButton");
        var detail = OnScreen<TimesheetEntryDetailViewModel>();
        Device.Tap("Start time");
        // The most recently shown dialog is taken as the time picker and set to 14:30, as turning
        // its clock would do.
        Device.Run(() => ((Android.App.TimePickerDialog)Android.App.Dialog.Showing.Last()).UpdateTime(14, 30));
        Device.Tap("OK");

        // Only the time of day is compared, because the test does not control the entry's date.
        Assert.Equal(new TimeSpan(14, 30, 0), Device.Run(() => detail.TimesheetEntry.NullableStartTime?.TimeOfDay));
        // Cancel closes the entry without saving it.
        Device.Tap("Cancel");
    }

    [Fact]
    public void Timesheets_AnEntryMovedToAConnectionTakesTheConnectionsUnitCost()
    {
        fixture.SignIn();
        Device.Run(() =>
        {
            var connection = new StaffMemberEntity { Id = Guid.NewGuid(), Type = StaffMemberType.Connection, UnitCost = 55m };
            MellatraDomainContext.Default.StaffMembers.Add(connection);
            var entry = new TimesheetEntryEntity();
            MellatraDomainContext.Default.TimesheetEntries.Add(entry);
            // The entry is first given the signed-in member and then the connection, so the test
            // covers a change of staff rather than a first assignment.
            entry.StaffMember = AppContext.Current.StaffMember;
            entry.StaffMember = connection;
            // The unit cost must now be the connection's 55, not the previous member's.
            Assert.Equal(55m, entry.StaffMemberUnitCost);
            // Neither row was submitted; reverting both leaves the shared context as it was.
            MellatraDomainContext.Default.RevertEntities(new Entity[] { entry, connection });
        });
    }

    [Fact]
    public void Job12_ToDoList_AddCompleteAndDeleteThroughTheToDoScreens()
    {
        fixture.SignIn();
        var description = "Ring the tiler " + Guid.NewGuid().ToString("N")[..6];
        var detail = Device.Run(() => AppContext.GetViewModel<ToDoDetailViewModel>());
        Device.Run(() => detail.Task.Description = description);
        // AddAsync reports success as a bool, which must be true before the list is read.
        Assert.True(fixture.Run(() => detail.AddAsync()));

        var list = Device.Run(() => AppContext.GetViewModel<ToDoListViewModel>());
        fixture.Run(() => list.RefreshAsync());
        // After a refresh the new to-do must appear exactly once in the default filter.
        var item = Assert.Single(list.TaskItems, t => t.Description == description);
        Assert.Contains("(", list.ToDoFilterCaption);

        // Completing the item removes it from the default list at once, without a refresh.
        fixture.Run(() => list.CompleteTaskAsync(item));
        Assert.DoesNotContain(list.TaskItems, t => t.Description == description);
        // The Done filter, after a refresh, shows the completed item with IsDone set.
        Device.Run(() => list.Filter = TaskListFilter.Done);
        fixture.Run(() => list.RefreshAsync());
        item = Assert.Single(list.TaskItems, t => t.Description == description);
        Assert.True(item.IsDone);

        var edit = Device.Run(() => AppContext.GetViewModel<ToDoDetailViewModel>());
        // A separate detail view model loads the item by id, so the description is read back from
        // the server rather than from the list.
        Assert.True(fixture.Run(() => edit.LoadAsync(item.Id)));
        Assert.Equal(description, edit.Task.Description);
        // Deleting it takes it out of the Done list on the next refresh.
        Assert.True(fixture.Run(() => edit.DeleteAsync()));
        fixture.Run(() => list.RefreshAsync());
        Assert.DoesNotContain(list.TaskItems, t => t.Description == description);
    }

    [Fact]
    public void Job16_Notes_FileNoteIsUploadedSavedOnTheJobAndDownloadsTheSameFile()
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Boiler service"));
        // The job id is rendered into the PDF, so its bytes differ from run to run and the
        // download comparison below cannot pass on another file.
        var content = ApiServer.Pdf.Render(["Gas safety certificate", job.Id.ToString()]);
        var note = FilesNote(job.Id, NewFile("Gas Safety.pdf", content));
        var attachment = Assert.Single(note.FileAttachmentsViewData);
        // Only one attachment, fully uploaded and typed as PDF, lets the note report CanSave.
        Assert.Equal(NoteProcessingState.UploadCompleted, attachment.LastProcessingState);
        Assert.Equal("application/pdf", attachment.MimeType);
        Assert.True(note.CanSave);
        fixture.Run(() => note.SaveAsync());

        // The attachment is matched both by file name and by a stored job note on this job, so
        // exactly one record answers.
        var stored = Assert.Single(fixture.Stored("JobNoteAttachmentEntity"), a => a.Value<string>("FileName") == "Gas Safety.pdf"
            && fixture.Stored("JobNoteEntity").Any(n => n.Value<string>("Id") == a.Value<string>("JobNoteId") && n.Value<string>("JobId") == job.Id.ToString()));
        // The attachment is downloaded by its stored id and must match the rendered PDF byte for
        // byte.
        var downloaded = fixture.Run(() => AppContext.GetService<INoteService>().DownloadAttachmentAsync(NoteType.Job, Guid.Parse(stored.Value<string>("Id")), "Gas Safety.pdf"));
        Assert.Equal(content, File.ReadAllBytes(downloaded));
        // Asked for by its job, the note is found.
        var notes = fixture.Run(() => AppContext.GetService<INoteService>().GetNotesAsync(NoteType.Job, job.Id));
        Assert.Contains(notes.DataCollections, n => n.Id.ToString() == stored.Value<string>("JobNoteId"));

        // Its preview is an image of its first page.
        Assert.True(stored.Value<bool>("PreviewAvailable"));
        // The preview download uses the same id with the Preview size; BitmapFactory gives null
        // for a file that is not an image.
        var preview = fixture.Run(() => AppContext.GetService<INoteService>().DownloadAttachmentAsync(NoteType.Job, Guid.Parse(stored.Value<string>("Id")), "Gas Safety.pdf", AttachmentDownloadSize.Preview));
        Assert.NotNull(Android.Graphics.BitmapFactory.DecodeFile(preview));
    }

    [Fact]
    public void Job16_Notes_AnAttachmentWhoseFileIsGoneIsNotSavedWithoutIt()
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Boiler report"));
        var attachment = Device.Run(() =>
        {
            var note = new JobNoteEntity { Id = Guid.NewGuid(), CreatedOn = DateTime.Now };
            MellatraDomainContext.Default.JobNotes.Add(note);
            note.Parent = job;
            note.Note = "Report attached";
            // The temporary path is in a folder that is never created, so the attachment points at
            // a file that does not exist.
            var attachment = new JobNoteAttachmentEntity { Id = Guid.NewGuid(), FileName = "Report.pdf", FileSize = 10, CreatedOn = DateTime.Now,
                TemporaryPath = Path.Combine(fixture.DataDir, Guid.NewGuid().ToString("N"), "Report.pdf") };
            MellatraDomainContext.Default.JobNoteAttachments.Add(attachment);
            attachment.Job = job;
            attachment.JobNote = note;
            return attachment;
        });

        // SubmitChanges must report failure, and no attachment record with this id may be stored.
        Assert.False(fixture.Run(() => MellatraDomainContext.Default.SubmitChanges(new Entity[] { attachment.JobNote, attachment })));
        Assert.DoesNotContain(fixture.Stored("JobNoteAttachmentEntity"), a => a.Value<string>("Id") == attachment.Id.ToString());
        // The unsaved attachment is reverted so it does not stay in the shared context.
        Device.Run(() => MellatraDomainContext.Default.RevertEntity(attachment));
    }

    [Fact]
    public void Job16_Notes_AFilePickedInTheGalleryIsAttachedToANewJobNote()
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Boiler manual"));
        // Opens the quick pick photos note for the job; WaitForIdle lets the gallery request go
        // out before a file is picked.
        Device.Run(() => AppContext.GetService<INoteManager>().CreateQuickPickPhotosNote(job.Id));
        Device.WaitForIdle();

        // The gallery, another app, answers with the file picked there.
        Device.Pick(NewFile("Boiler manual.pdf", System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 boiler manual")));

        // The note on screen must hold exactly the one picked file, under its own name.
        var note = OnScreen<QuickPickPhotosNoteDetailViewModel>();
        Assert.Equal("Boiler manual.pdf", Assert.Single(note.FileAttachmentsViewData).FileName);
        Device.Tap("Cancel");

        // Picked for a job note, a file whose extension names no MIME type is attached as it is.
        var jobNote = Device.Run(() => new JobNoteDetailViewModel(Workspace));
        Device.Run(() => jobNote.AddNew(job));
        Device.Run(jobNote.AddNewNoteAttachment);
        Device.Screen();
        Device.Tap(Device.Run(() => AppStrings.PickPhotoFromLibrary));
        // Only the name and extension of this file matter here; its bytes are arbitrary text.
        Device.Pick(NewFile("Boiler wiring.dwg", System.Text.Encoding.ASCII.GetBytes("AC1032 boiler wiring")));
        // The note's single attachment keeps the .dwg name as picked.
        Assert.Equal("Boiler wiring.dwg", ((JobNoteAttachmentEntity)Assert.Single(jobNote.Note.NoteAttachments)).FileName);
        Device.Tap("Cancel");
    }

    [Fact]
    public void Job16_Notes_TappingAnotherThumbnailInTheAttachmentPreviewShowsThatFile()
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Boiler plans"));
        var note = Device.Run(() => new JobNoteDetailViewModel(Workspace));
        Device.Run(() => note.AddNew(job));
        // Each file is added through the attachment picker in turn, so the note ends up with two
        // PDF attachments.
        foreach (var name in new[] { "Floor plan.pdf", "Pipe plan.pdf" })
        {
            Device.Run(note.AddNewNoteAttachment);
            Device.Screen();
            Device.Tap(Device.Run(() => AppStrings.PickPhotoFromLibrary));
            Device.Pick(NewFile(name, ApiServer.Pdf.Render([name])));
        }
        // Saving is followed by a wait, so the attachments are stored before a second detail view
        // model opens the note.
        Device.Run(note.Save);
        Device.WaitForIdle();
        Device.Run(() =>
        {
            // A fresh detail view model edits the saved note and opens the preview on its first
            // attachment.
            var saved = new JobNoteDetailViewModel(Workspace);
            saved.Edit(note.Note);
            saved.ShowAttachmentPreview((JobNoteAttachmentEntity)note.Note.NoteAttachments.First());
        });
        Device.WaitForIdle();
        Device.Screen();

        // The last row in the preview's thumbnail strip is tapped; with two files this is the
        // second one.
        Device.Tap(Device.Items.Last(i => i.Kind == "row").Index.ToString());
        var preview = OnScreen<AttachmentPreviewViewModel>();
        Assert.Contains("\"Pipe plan.pdf\"", Device.Screen());
        // The tapped file's preview image must now be in local storage under the path the preview
        // view model reports for it.
        Assert.True(File.Exists(Mellatra.Core.Application.Files.FileHelper.GetLocalStorageFileName(preview.GetPreviewImageDocumentPath(preview.SelectedAttachment))));
        // A row rebound to a file with no preview while the previous file's thumbnail still downloads keeps the default icon.
        Device.Back();
        // Back on the note, the first attachment row view is taken to be rebound by hand.
        var row = (Android.Views.View)Device.Items.First(i => i.Target?.GetType().Name == "NoteAttachmentListItemView").Target;
        Device.Run(() =>
        {
            var floorPlan = note.Note.NoteAttachments.Cast<JobNoteAttachmentEntity>().Single(a => a.FileName == "Floor plan.pdf");
            // The floor plan's cached thumbnail is deleted, so binding the row to it starts a
            // fresh download.
            File.Delete(AttachmentHelper.GetDirectoryPath(new AttachmentEntity { Id = floorPlan.Id.ToString(), Name = $"thumb_{floorPlan.Id}_{floorPlan.FileName}" }));
            ((IBind)row).Bind(floorPlan);
            ((IBind)row).Bind(new JobNoteAttachmentEntity { Id = Guid.NewGuid(), FileName = "Sketch.pdf" });
        });
        Device.WaitForIdle();
        // The row's image view must stay hidden after the rebind, even though the earlier download
        // may still be running.
        Assert.Equal(Android.Views.ViewStates.Gone, Device.Run(() => row.FindViewById(Android.Content.Res.ResourceTable.GetIdentifier("image", "id")).Visibility));
    }

    [Fact]
    public void Job16_Notes_DeletingFromAnAttachmentRowsActionsDeletesTheFileTheRowShows()
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Boiler wiring"));
        var note = Device.Run(() => new JobNoteDetailViewModel(Workspace));
        Device.Run(() => note.AddNew(job));
        // Three attachments are added one after another, and the rows are rebuilt after each
        // addition.
        foreach (var name in new[] { "Floor plan.pdf", "Pipe plan.pdf", "Wiring plan.pdf" })
        {
            Device.Run(note.AddNewNoteAttachment);
            Device.Screen();
            Device.Tap(Device.Run(() => AppStrings.PickPhotoFromLibrary));
            Device.Pick(NewFile(name, ApiServer.Pdf.Render([name])));
        }

        // The rows are rebuilt for each file added; the first row's actions are still for the first file.
        Device.Screen();
        // The first image button on screen is the first row's actions button.
        Device.Tap(Device.Items.First(i => i.Target is Android.Widget.ImageButton).Index.ToString());
        Device.Tap(Device.Run(() => AppStrings.Delete));
        // Button1 is the confirm button of the delete dialog.
        Device.Tap("Button1");
        // Sorting the remaining names makes the check independent of the order rows were built in:
        // only the floor plan may be gone.
        Assert.Equal(["Pipe plan.pdf", "Wiring plan.pdf"], Device.Run(() => note.Note.NoteAttachments.Cast<JobNoteAttachmentEntity>().Select(a => a.FileName).Order().ToArray()));
        // CancelAdd drops the unsaved note, and the wait lets it close.
        Device.Run(note.CancelAdd);
        Device.WaitForIdle();
    }

    [Fact]
    public void Attachments_BlacklistedAndOversizedFilesAreRefusedAndBlockTheNote()
    {
        fixture.SignIn();
        var job = NewJob(ProgramFixture.Unique("Attachment limits"));
        // One file per rule: an upper case blocked extension, a PDF of 20 MiB plus one byte
        // (20,971,521 bytes), and a PDF of exactly 20 MiB (20,971,520 bytes).
        var note = FilesNote(job.Id, NewFile("setup.EXE", [1, 2, 3]), NewFile("survey.pdf", new byte[20 * 1024 * 1024 + 1]), NewFile("plan.pdf", new byte[20 * 1024 * 1024]));
        var states = note.FileAttachmentsViewData.ToDictionary(a => a.FileName, a => a.LastProcessingState);
        // The extension check ignores case, since "EXE" is still refused.
        Assert.Equal(NoteProcessingState.FileBlacklisted, states["setup.EXE"]);
        // The size limit is inclusive: one byte over is refused, while exactly 20 MiB uploads.
        Assert.Equal(NoteProcessingState.FileOversized, states["survey.pdf"]);
        Assert.Equal(NoteProcessingState.UploadCompleted, states["plan.pdf"]);
        // One refused file is enough to keep the whole note from being saved, even with another
        // upload completed.
        Assert.False(note.CanSave);
        Device.Run(() => note.CancelCommand.Execute(null));
    }

    [Fact]
    public void Job18_ProductBrowser_ListsAProductsCategoryAndTheProductUnderIt()
    {
        fixture.SignIn();
        var supplier = NewSupplier("Fittings wholesale");
        var category = ProgramFixture.Unique("Valves");
        var (group, product) = fixture.Run(async () =>
        {
            var group = new ProductGroupEntity { Id = Guid.NewGuid(), Description = category };
            MellatraDomainContext.Default.ProductGroups.Add(group);
            var product = new ProductEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.Products.Add(product);
            product.Supplier = supplier;
            // The product code is the category name with its spaces turned into hyphens.
            product.ProductCode = category.Replace(' ', '-');
            product.Description = category + " ball valve";
            product.UnitCost = 4m;
            product.PricingMethod = ProductPricingMethod.MarkupPercent;
            // Sale and purchase tax both use the company's default tax rate.
            product.TaxRate = product.PurchaseTaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
            product.ProductGroup = group;
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { group, product }));
            return (group, product);
        });

        var browser = Device.Run(() => new ProductGroupBrowserViewModel(Workspace));
        // The category is searched for by its full name, so it must be the only match.
        fixture.Run(() => browser.SearchForProductGroups(category));
        Assert.Equal(group.Id, Assert.Single(browser.ProductGroups).Id);
        // The group's products are fetched with a null second argument and 0 as the third, and
        // must hold exactly this product.
        Assert.Equal(product.Id, Assert.Single(fixture.Run(() => ProductRequests.GetProductsForGroup(group, null, 0)).Products).Id);
    }

    [Fact]
    public void Job18_PriceList_NewItemIsSavedFoundBySearchAndPricedByItsGroupMarkup()
    {
        fixture.SignIn();
        var code = ProgramFixture.Unique("RAD");
        var supplier = NewSupplier("Radiator wholesale");
        var list = Device.Run(() => new PriceListViewModel(Workspace));
        Device.Run(() => list.LoadAndView());
        Device.WaitForIdle();
        // Searching for the new code first leaves the list empty, showing its no-match message,
        // which is checked to be gone after the save.
        Device.Run(() => list.SearchProductText = code);
        fixture.Run(() => list.SearchForProduct());
        Device.Run(() => list.AddCommand.Execute(null));
        Device.Screen();
        Device.Tap("New price list item");
        var item = OnScreen<PriceListItemViewModel>();
        Device.Run(() =>
        {
            item.Product.Description = "Double panel radiator";
            item.Product.UnitCost = 80m;
        });
        // Without a code or supplier nothing is saved; the code, marked required, shows its message.
        var refused = Device.Tap("Save");
        Assert.Contains(ValidationMessages(item.Product), m => m.Contains(AppStrings.Supplier));
        // The item code's validation message must appear on screen as well as on the product.
        Assert.Contains(ValidationMessages(item.Product).Single(m => m.Contains(AppStrings.ItemCode)), refused);
        Assert.Contains(AppStrings.ItemCode + " *", refused);
        // The pricing level's sell price follows the cost: 80 and the group's 25%.
        Assert.Contains("\"100.00\"", refused);
        // The tuple assignment sets the missing code and supplier together before the second save.
        Device.Run(() => (item.Product.ProductCode, item.Product.Supplier) = (code, supplier));
        // The saved item shows in the list at once, and the list's no-match message goes.
        var saved = Device.Tap("Save");
        // The new item is first in the list straight after the save, before any new search.
        Assert.Equal(code, list.PriceListItems.First().ProductCode);
        Assert.Contains(code, saved);
        Assert.DoesNotContain(Device.Run(() => AppStrings.NoMatchingPriceListItems), saved);

        fixture.Run(() => list.SearchForProduct());
        var product = Assert.Single(list.PriceListItems);
        Assert.Equal("Double panel radiator", product.Description);
        // The seed's one price group marks products up by 25%.
        var standard = Device.Run(() => MellatraDomainContext.Default.ActivePriceGroups.Single());
        // With a 20% tax rate and the exclusive method, the price stays the cost plus 25%: 80 →
        // 100.
        Assert.Equal(100m, Device.Run(() => ProductPriceHelper.GetProductPrice(product, standard, 0.2m, TaxCalculationMethod.TaxIdExclusive)));
        // Back on a new item closes it, back to the list, and the app stays in front.
        Device.Run(() => list.AddCommand.Execute(null));
        Device.Screen();
        Device.Tap("New price list item");
        // Back from a new item must land on the price list view, which the returned screen dump
        // names.
        Assert.Contains("| PriceListView ==", Device.Back());
        // The list's segmented tabs take a tap.
        Device.Tap(AppStrings.PriceListCategoriesCaption);
        // A tap on the categories caption switches the selected tab.
        Assert.Equal(PriceListTab.Categories, Device.Run(() => list.SelectedTab));
        Device.Run(() => list.DismissView());
    }

    [Fact]
    public void Job18_PriceList_CategoryArchivedAfterLoadMoreLeavesTheListWithoutItOrDuplicates()
    {
        fixture.SignIn();
        var marker = ProgramFixture.Unique("Fittings");
        var groups = fixture.Run(async () =>
        {
            // 2 × PageSize + 1 categories, named by the marker and a two-digit index; with a
            // PageSize of 20, for example, that is 41 categories, 00 to 40.
            var groups = Enumerable.Range(0, 2 * PriceListViewModel.PageSize + 1).Select(i => new ProductGroupEntity { Id = Guid.NewGuid(), Description = $"{marker} {i:00}" }).ToList();
            groups.ForEach(MellatraDomainContext.Default.ProductGroups.Add);
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(groups.ToArray<Entity>()));
            return groups;
        });
        var list = Device.Run(() => new PriceListViewModel(Workspace));
        Device.Run(() => list.SearchCategoryText = marker);
        fixture.Run(() => list.SearchForCategory());
        // The first search fills one page and Load more adds the second, leaving one category
        // unloaded.
        Device.Run(() => list.LoadMoreCategoriesCommand.Execute(null));
        Device.WaitForIdle();
        Assert.Equal(2 * PriceListViewModel.PageSize, Device.Run(() => list.CategoryListItems.Count));

        // Archived from the first page, the list is read again from the start: it is gone and nothing shows twice.
        var archived = Device.Run(() => list.CategoryListItems.First());
        // EditCategory returns a task that stays pending until the detail is saved; it is waited
        // on after the Save tap.
        var editing = Device.Run(() => list.EditCategory(archived));
        var detail = OnScreen<CategoryDetailViewModel>();
        Device.Run(() => detail.Category.IsArchived = true);
        Device.Tap("Save");
        editing.Wait();
        Device.WaitForIdle();
        var shown = Device.Run(() => list.CategoryListItems.ToList());
        Assert.DoesNotContain(archived, shown);
        Assert.Equal(shown.Count, shown.Distinct().Count());
        // The reload starts from the start again, so only the first page of PageSize items shows,
        // without the archived one.
        Assert.Equal(PriceListViewModel.PageSize, shown.Count);
    }

    [Fact]
    public void PriceGroups_LevelPriceFollowsThePricingMethodAndTaxMethod()
    {
        fixture.SignIn();
        var supplier = NewSupplier("Valve wholesale");
        var product = fixture.Run(async () =>
        {
            // The tax rates are set by id here rather than through the rate entities.
            var product = new ProductEntity { Id = Guid.NewGuid(), TaxRateId = AppContext.Current.SystemOptions.DefaultTaxRate.Id, PurchaseTaxRateId = AppContext.Current.SystemOptions.DefaultTaxRate.Id, PricingMethod = ProductPricingMethod.MarkupPercent };
            MellatraDomainContext.Default.Products.Add(product);
            product.ProductCode = ProgramFixture.Unique("VALVE");
            product.Description = "Thermostatic valve";
            product.UnitCost = 80m;
            product.Supplier = supplier;
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { product }));
            return product;
        });
        var standard = Device.Run(() => MellatraDomainContext.Default.ActivePriceGroups.Single());
        var list = Device.Run(() => new PriceListViewModel(Workspace));
        // Every price below is asked for with a 20% tax rate.
        decimal Price(int taxCalculationMethod) => Device.Run(() => ProductPriceHelper.GetProductPrice(product, standard, 0.2m, taxCalculationMethod));
        // Reads back from the store only the price rows for this product.
        List<JObject> StoredPrices() => fixture.Stored("ProductPriceEntity").Where(p => p.Value<string>("ProductId") == product.Id.ToString()).ToList();

        // A price set per level (markup amount) is saved with the product and is the level's price.
        Device.Run(() => list.EditProduct(product));
        var item = OnScreen<PriceListItemViewModel>();
        Device.Run(() =>
        {
            item.Product.PricingMethod = ProductPricingMethod.MarkupAmount;
            // Exactly one price row belongs to the standard group, and its unit price is set to
            // 95.
            Assert.Single(item.ProductPrices, p => p.PriceGroupId == standard.Id).UnitPrice = 95m;
        });
        Device.Tap("Save");
        // The level price is saved as a price row with the product.
        Assert.Equal(95m, Assert.Single(StoredPrices()).Value<decimal>("UnitPrice"));
        Assert.Equal(95m, Price(TaxCalculationMethod.TaxIdExclusive));
        // The inclusive method adds the 20% tax: 95 × 1.2 = 114.
        Assert.Equal(114m, Price(TaxCalculationMethod.TaxIdInclusive));

        // Back on markup percent the level prices are deleted and the price is cost plus the group's 25%.
        Device.Run(() => list.EditProduct(product));
        item = OnScreen<PriceListItemViewModel>();
        Device.Run(() => item.Product.PricingMethod = ProductPricingMethod.MarkupPercent);
        Device.Tap("Save");
        // Switching back to markup percent deletes the product's stored price rows.
        Assert.Empty(StoredPrices());
        // Cost 80, plus 25% gives 100, plus 20% tax gives 120.
        Assert.Equal(120m, Price(TaxCalculationMethod.TaxIdInclusive));
    }

    [Fact]
    public void Job21_Payments_TakePaymentIsRefusedWhileTheCompanysOnlinePaymentsAreNotSetUp()
    {
        fixture.SignIn();
        var invoice = NewInvoice("Payment");
        // Online payments are off for the company.
        Assert.False(Device.Run(() => AppContext.GetService<IFeatureAccessService>().IsStripePaymentsEnabled()));

        var payment = Device.Run(() => AppContext.GetViewModel<WebPaymentViewModel>());
        // TakePayment shows the network error message rather than opening a payment page.
        Device.Run(() => payment.TakePayment(invoice.Id));
        Assert.Contains(AppStrings.NetworkErrorMessage, Device.Screen());
        Device.Tap(AppStrings.OK);
        // After OK nothing payment-related is on screen and no payment URL was ever set.
        Assert.Null(OnScreen<WebPaymentViewModel>());
        Assert.Null(payment.PaymentUrl);
    }

    [Fact]
    public void Job22_PlanAndTrial_TrialCompanyHasItsPlanFeaturesButIsNotPaidAndFormsStayCountryLimited()
    {
        fixture.SignIn();
        var company = Device.Run(() => AppContext.Current.CompanyInfo);
        // The seeded company is on trial and not paid, yet it is not freemium.
        Assert.True(company.IsTrial());
        Assert.False(company.IsPaid());
        Assert.False(Device.Run(() => AppContext.GetService<IFreemiumService>().IsFreemium));
        var access = Device.Run(() => AppContext.GetService<IFeatureAccessService>());
        // The plan's timesheets and file attachments are available during the trial.
        Assert.True(Device.Run(() => access.CanAccessTimesheets() && access.IsFileAttachmentsAvailable()));
        // The trial entitles forms and certificates, but only companies in Australia, New Zealand and the US get them.
        Assert.True(Device.Run(() => AppContext.Current.SessionInfo.FeatureEntitlements.FormsAndCertificates));
        // The session entitles forms and certificates, but the feature check still refuses them
        // for this company.
        Assert.False(Device.Run(() => access.IsFormsAndCertificatesAvailable()));
        // The referral screen shows the company's code, kept from sign-in to sign-in, and the reward.
        var referral = Device.Run(() => AppContext.GetService<IReferralDataProvider>());
        // The code must be non-empty and must come back unchanged after signing out and in again.
        var code = Device.Run(() => referral.ReferralCode);
        Assert.NotEmpty(code);
        Assert.NotEmpty(Device.Run(() => referral.ReferralReward));
        fixture.SignOut();
        fixture.SignIn();
        Assert.Equal(code, Device.Run(() => AppContext.GetService<IReferralDataProvider>().ReferralCode));
    }

    [Fact]
    public void Job22_PlanAndTrial_StartTrialGivesAFreemiumCompanyTheSignUpsTrialAndNoPlan()
    {
        // The test edits the store's record of the signed-in login's first company.
        var store = fixture.Store;
        var company = store.Data.Companies[store.FindLogin(ProgramFixture.Email).CompanyIds[0]];
        // A deep copy of the company info is kept, so the finally block can put the record back
        // exactly.
        var trial = company.Info.DeepClone();
        // The record is changed and saved under the store's lock.
        lock (store.Sync)
        {
            // Setting the subscription type to 4 makes the next sign-in report the company as
            // freemium, as the first assertion in the try block checks.
            company.Info["SubscriptionType"] = 4;
            store.Save();
        }
        // Signing out makes the next sign-in read the changed record.
        fixture.SignOut();
        try
        {
            fixture.SignIn();
            Assert.True(Device.Run(() => AppContext.GetService<IFreemiumService>().IsFreemium));
            // The conversion returns a session whose SessionInfo is checked below.
            var converted = fixture.Run(() => LoginRequests.ConvertToTrialAndExtendSessionWithStartupData(AppContext.Current.UserSettings.LoginID)).SessionInfo;

            var info = converted.Companies.Single(c => c.Id == converted.CompanyId);
            Assert.True(info.IsTrial() && !info.IsPaid());
            // The trial ends the seed's TrialDays after today in UTC; only the date part is
            // compared.
            Assert.Equal(DateTime.UtcNow.AddDays(ApiServer.Seed.TrialDays).Date, info.TrialExpires.Date);
            Assert.True(converted.FeatureEntitlements.Timesheets);
            // A trial is started once: the company on it is refused a second.
            Assert.Null(fixture.Run(() => LoginRequests.ConvertToTrialAndExtendSessionWithStartupData(AppContext.Current.UserSettings.LoginID)));
        }
        finally
        {
            lock (store.Sync)
            {
                // The saved copy replaces the changed info, and the sign-out makes the next test
                // sign in with the original record.
                company.Info = (JObject)trial;
                store.Save();
            }
            fixture.SignOut();
        }
    }

    [Fact]
    public void OverdueSubscription_FifthFailedPaymentRunBlocksUnlessThePartnerCollects()
    {
        // Builds the validator's inputs; partnerCollects sets both the partner-child flag and the
        // partner-collects flag.
        OverdueSubscriptionPaymentResult Check(int attempts, bool canPay = true, bool partnerCollects = false) =>
            new OverdueSubscriptionStatusValidator(new OverdueSubscriptionPaymentParams
            {
                PaymentRunAttempts = attempts, CurrentUserCanAccessPlanAndBilling = canPay, IsPartnerChild = partnerCollects, PartnerCollectsCustomersPayments = partnerCollects
            }).IsCurrentCompanyPaymentOverdue();

        // Four failed runs are not overdue and give an empty message.
        Assert.False(Check(4).IsCompanyPaymentOverdue);
        Assert.Equal("", Check(4).ErrorMessage);
        // From the fifth run the company is overdue; a user who can open plan and billing gets the
        // subscribe warning.
        Assert.True(Check(5).IsCompanyPaymentOverdue);
        Assert.Equal(AppStrings.PaymentOverdueSubscribeRoleWarning, Check(5).ErrorMessage);
        // Without plan and billing access the user gets the other warning.
        Assert.Equal(AppStrings.PaymentOverdueNoSubscribeRoleWarning, Check(6, canPay: false).ErrorMessage);
        // Even nine failed runs do not block when the partner collects the payments.
        Assert.False(Check(9, partnerCollects: true).IsCompanyPaymentOverdue);
    }

    [Fact]
    public void Job19_Settings_NewTaxRateNeedsANameIsSavedAndOfferedToDocuments()
    {
        fixture.SignIn();
        var name = ProgramFixture.Unique("Reduced 5%");
        Device.Run(() => AppContext.GetService<ITaxRateSettingsService>().AddNewTaxRate());
        var detail = OnScreen<NewTaxRateDetailViewModel>();
        // The rate is typed as a percentage (its field follows the name's) and held as a fraction.
        Device.Screen();
        // The second editable field on screen is the rate field, and "5" is typed into it.
        Device.Type(Device.Items.Where(i => i.Editable).ElementAt(1).Index.ToString(), "5");
        // The typed 5 is held as 5 / 100 = 0.05 and shown back as "5.00%".
        Assert.Equal(0.05m, detail.Rate);
        Assert.Contains("field = \"5.00%\"", Device.Screen());
        // Saving without a name keeps the same dialog open with validation errors.
        fixture.Run(() => detail.SaveCommand.ExecuteAsync(null));
        Assert.Same(detail, OnScreen<NewTaxRateDetailViewModel>());
        Assert.NotEmpty(detail.ValidationErrors);

        // Once the name is set, saving closes the dialog and stores the 0.05 rate.
        Device.Run(() => detail.Description = name);
        fixture.Run(() => detail.SaveCommand.ExecuteAsync(null));
        Assert.Null(OnScreen<NewTaxRateDetailViewModel>());
        Assert.Equal(0.05m, Assert.Single(fixture.Stored("TaxRateEntity"), t => t.Value<string>("Description") == name).Value<decimal>("Rate"));
        // The new rate is in the context's active tax rates straight away, without a reload.
        Assert.Contains(Device.Run(() => MellatraDomainContext.Default.ActiveTaxRates.ToList()), t => t.Id == detail.Id && t.Rate == 0.05m);

        // Company info opens showing the company's own currency and time zone.
        Device.Run(() => SettingsHelper.GoToCompanySettings(Workspace));
        var info = OnScreen<CompanyInfoSettingsViewModel>();
        var screen = Device.Screen();
        Assert.Contains("\"Pound sterling\"", screen);
        Assert.Contains("\"Europe/London\"", screen);
        Device.Run(info.DismissView);

        // Invoice settings with the next number emptied stay, with its message.
        Device.Run(() => new SettingsViewModel(Workspace).NavigateToInvoiceSettingsView());
        var invoiceSettings = OnScreen<InvoiceSettingsViewModel>();
        Device.Run(() => { invoiceSettings.SystemOptions.InvoiceNextSequence = ""; invoiceSettings.SaveCommand.Execute(null); });
        // The required-value message for the next invoice number is shown on screen.
        Assert.Contains(Device.Run(() => string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.InvoiceSettingsNextNumber)), Device.Screen());
        fixture.Run(() => invoiceSettings.DismissView());
    }

    [Fact]
    public void Settings_ABillingRateIsAddedOnItsScreenWithARowPerPricingLevelAndTheTaxRateItsCellPicks()
    {
        fixture.SignIn();
        var name = ProgramFixture.Unique("Call-out");
        // The first active tax rate at 0%, picked later in the rate's tax cell.
        var noTax = Device.Run(() => MellatraDomainContext.Default.ActiveTaxRates.First(t => t.Rate == 0));
        Device.Run(() => new SettingsViewModel(Workspace).NavigateToBillingRatesView());
        Device.Screen();
        Device.Tap(AppStrings.AddBillingRateButtonCaption);
        var detail = OnScreen<BillingRateDetailViewModel>();
        // Saving an empty rate shows the required message for its customer description.
        Device.Run(() => detail.SaveCommand.Execute(null));
        Assert.Contains(Device.Run(() => string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.BillingRateCustomerDescription)), Device.Screen());
        // Name and description are set to the same value, and the rate rows then appear on screen.
        Device.Run(() => detail.WorkType.Name = detail.WorkType.Description = name);
        Assert.Contains("#UnitRate", Device.Screen());
        Device.Tap(AppStrings.TaxRate);
        Device.Tap(noTax.Description);
        Device.Tap(AppStrings.Save);
        // The stored work type carries the picked tax rate's id.
        Assert.Equal(noTax.Id.ToString(), Assert.Single(fixture.Stored("WorkTypeEntity"), w => w.Value<string>("Name") == name).Value<string>("TaxRateId"));

        // An edited rate shows on its row of the list at once.
        Device.Screen();
        Device.Tap(name);
        // The first rate row's unit rate is set to 77.25 and must show in the list, formatted as
        // currency, after Save.
        Device.Run(() => OnScreen<BillingRateDetailViewModel>().WorkTypeRates.First().UnitRate = 77.25m);
        Device.Tap(AppStrings.Save);
        Assert.Contains(Device.Run(() => CurrencyHelper.Format(77.25m)), Device.Screen());

        // A rate changed and left with Back is saved and shows on its row as well.
        Device.Tap(name);
        var edited = OnScreen<BillingRateDetailViewModel>();
        Device.Run(() => { edited.WorkType.Description = name + " on site"; edited.WorkTypeRates.First().UnitRate = 81.5m; });
        // Back saves the changed description and the rate of 81.5 without a Save tap.
        Device.Back();
        Assert.Contains(Device.Run(() => CurrencyHelper.Format(81.5m)), Device.Screen());
        Device.Back();
    }

    [Fact]
    public void Settings_JobSettingsOpenFromTheSettingsScreenAndSaveTheCompanysJobPrefix()
    {
        fixture.SignIn();
        // "J" followed by four hex characters of a new Guid.
        var prefix = "J" + Guid.NewGuid().ToString("N")[..4];
        var settings = Device.Run(() => new SettingsViewModel(Workspace));
        Device.Run(() => settings.NavigateToJobSettings());
        var jobSettings = OnScreen<JobSettingsViewModel>();
        Assert.NotNull(jobSettings);

        Device.Run(() =>
        {
            jobSettings.SystemOptions.JobPrefix = prefix;
            jobSettings.SaveCommand.Execute(null);
        });
        Device.WaitForIdle();
        // Saving closes the job settings screen, and exactly one stored options record carries the
        // new prefix.
        Assert.Null(OnScreen<JobSettingsViewModel>());
        Assert.Single(fixture.Stored("SystemOptionEntity"), o => o.Value<string>("JobPrefix") == prefix);
    }

    [Fact]
    public void Settings_AWebSettingsVisitStillAwaitsItsRefreshAfterTheSettingsAreLoadedAgain()
    {
        fixture.SignIn();
        Device.Run(() =>
        {
            // The flag is set, read back through a fresh UserSettings.Load, and then cleared so
            // other tests start with it off.
            AppContext.Current.UserSettings.ShouldUpdateSettings = true;
            Assert.True(UserSettings.Load().ShouldUpdateSettings);
            AppContext.Current.UserSettings.ShouldUpdateSettings = false;
        });
    }

    [Fact]
    public void Job20_Documents_TheInvoicePreviewIsAnImageOfItsPage()
    {
        fixture.SignIn();
        var invoice = NewInvoice("Preview");
        var path = Path.Combine(fixture.DataDir, Guid.NewGuid().ToString("N") + ".png");
        // The preview must report success and write the image to the given path.
        Assert.True(fixture.Run(() => InvoiceRequests.PreviewInvoice(invoice, path)));

        using var page = SkiaSharp.SKBitmap.Decode(path);
        // Taller than wide, so the page is portrait.
        Assert.True(page.Height > page.Width);
        // At least one pixel has a red channel under 128, so the page is not all blank.
        Assert.Contains(page.Pixels, p => p.Red < 128);
    }

    [Fact]
    public void Job19_Settings_DocumentThemesAreOfferedAndAThemesUnsavedInvoicePreviewIsAnImage()
    {
        fixture.SignIn();
        // Document themes must be offered on the settings screen before a theme is tried.
        Assert.True(Device.Run(() => new SettingsViewModel(Workspace).IsDocumentThemesSettingEnabled));
        var theme = Device.Run(() => new DocumentThemeInvoicesViewModel(Workspace, null, new InvoiceThemeParameters { InvoiceTitle = "Tax Invoice" }));
        var path = Path.Combine(fixture.DataDir, Guid.NewGuid().ToString("N") + ".png");
        // The unsaved theme's preview is downloaded to a file and must decode as an image with
        // dark content.
        Assert.True(fixture.Run(() => theme.DownloadImageToPath(path)));

        using var page = SkiaSharp.SKBitmap.Decode(path);
        Assert.Contains(page.Pixels, p => p.Red < 128);
    }

    [Fact]
    public void Job19_Settings_TheNameSavedInCompanyInfoNamesTheSessionsCompanyAndHeadsItsDocuments()
    {
        fixture.SignIn();
        // Renames through the company settings screen, saving and waiting until the save has
        // finished.
        void Rename(string name)
        {
            Device.Run(() => SettingsHelper.GoToCompanySettings(Workspace));
            var info = OnScreen<CompanyInfoSettingsViewModel>();
            Device.Run(() => { info.SystemOptions.CompanyName = name; info.SaveCommand.Execute(null); });
            Device.WaitForIdle();
        }
        // The current name is kept so that the finally block can restore it.
        var old = Device.Run(() => AppContext.Current.SystemOptions.CompanyName);
        var name = ProgramFixture.Unique("Harbour Trades");
        Rename(name);
        try
        {
            // The session's company info takes the new name.
            Assert.Equal(name, Device.Run(() => AppContext.Current.CompanyInfo.CompanyName));
            var invoice = NewInvoice("Renamed");
            var path = Path.Combine(fixture.DataDir, Guid.NewGuid().ToString("N") + ".png");
            Assert.True(fixture.Run(() => InvoiceRequests.PreviewInvoice(invoice, path)));
            // The page's first line is drawn as the stand-in draws the name.
            using var page = SkiaSharp.SKBitmap.Decode(path);
            // The heading image is rendered from the new name alone.
            using var heading = SkiaSharp.SKBitmap.Decode(ApiServer.PageImage.Render([name]));
            // Rows 55 to 79, 25 rows across the full width, must match the heading pixel for
            // pixel.
            Assert.True(Enumerable.Range(55, 25).All(y => Enumerable.Range(0, page.Width).All(x => page.GetPixel(x, y) == heading.GetPixel(x, y))));
        }
        finally
        {
            Rename(old);
        }
    }

    [Fact]
    public void Job20_Email_InvoiceIsEmailedOnceTheAddressIsValidAndMarkedSent()
    {
        fixture.SignIn();
        var invoice = NewInvoice("Email");
        var subject = "Invoice " + invoice.InvoiceNumber;
        // The To address has no @, so the first Done must fail validation; MarkAsSent asks for the
        // invoice to be flagged as sent.
        var emailParams = Device.Run(() => new EmailParams(EmailTemplateHelper.InvoiceKey, invoice) { To = "accounts at customer", Subject = subject, Message = "Thank you for your business.", MarkAsSent = true });
        var dialog = Device.Run(() => AppContext.GetViewModel<EmailDialogViewModel>());
        // The send task stays pending until a Done succeeds; it is checked before and after each
        // attempt.
        var sent = Device.Run(() => dialog.SendEmailAsync(emailParams, () => AppContext.GetService<IEmailService>().SendInvoiceAsync(invoice.Id, emailParams)));
        Assert.Same(dialog, OnScreen<EmailDialogViewModel>());
        Device.Run(() => emailParams.ToOptions = new() { [AppStrings.Customer] = "old@customer.example" });
        // The second set of options replaces the first one, the customer address and the location
        // address.
        Device.Run(() => emailParams.ToOptions = new() { [AppStrings.Customer] = "accounts@customer.example", [AppStrings.CustomerLocation] = "site@customer.example" });
        // Exactly two checkbox lines mention the customer caption, so the replaced option set is
        // not drawn alongside the new one.
        Assert.Equal(2, Device.Screen().Split('\n').Count(l => l.Contains("checkbox") && l.Contains(AppStrings.Customer)));

        fixture.Run(() => dialog.DoneAsync());
        Assert.Contains(ValidationMessages(emailParams), m => m.Contains(AppStrings.InvalidEmailAddressMessage));
        // With the address invalid, the send has not completed.
        Assert.False(sent.IsCompleted);

        Device.Run(() => emailParams.To = "accounts@customer.example");
        fixture.Run(() => dialog.DoneAsync());
        // Once the address is valid, the send completes with true and the dialog closes.
        Assert.True(sent.Result);
        Assert.Null(OnScreen<EmailDialogViewModel>());
        // Exactly one queued message has this invoice's subject, and it goes to the valid address
        // with the given text in its body.
        var email = Assert.Single(fixture.Stored("QueuedEmailMessageEntity"), e => e.Value<string>("Subject") == subject);
        Assert.Equal("accounts@customer.example", email.Value<string>("To"));
        Assert.Contains("Thank you for your business.", email.Value<string>("Body"));
        Assert.True(Assert.Single(fixture.Stored("InvoiceEntity"), i => i.Value<string>("Id") == invoice.Id.ToString()).Value<bool>("IsSentToCustomer"));
        // The invoice is flagged as sent both in storage and on the entity in memory.
        Assert.True(invoice.IsSentToCustomer);
    }
}
