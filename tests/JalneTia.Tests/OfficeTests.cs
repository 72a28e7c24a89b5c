using Mellatra.Core.Application.Tasks.Enumerations;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// The office jobs (10-22) through the program's own view models against the API server stand-in.
/// </summary>
[Collection(ProgramCollection.Name)]
public class OfficeTests(ProgramFixture fixture)
{
    private Host.Device Device => fixture.Device;

    private T Run<T>(Func<Task<T>> action)
    {
        var task = Device.Run(action);
        var result = task.GetAwaiter().GetResult();
        Device.WaitForIdle();
        return result;
    }

    private void Run(Func<Task> action) => Run(async () => { await action(); return true; });

    private IWorkspace Workspace => Device.Run(() => AppContext.Current.MainViewModel.Workspace);

    private DateTime Today => Device.Run(() => AppContext.Current.GetToday());

    /// <summary>The view model of the page on top (a modal the program opened).</summary>
    private T OnScreen<T>() where T : class
    {
        Device.WaitForIdle();
        return Device.Run(() => Device.CurrentPage?.BindingContext as T);
    }

    [Fact(Skip = "WIP")]
    public void Job10_Scheduler_NewAppointmentIsSavedAndLoadedForTheDayAndStaffMember()
    {
        fixture.SignIn();
        var marker = "Boiler service " + Guid.NewGuid().ToString("N")[..6];
        var me = Device.Run(() => AppContext.Current.StaffMember.Id);
        var today = Today;
        var scheduler = Device.Run(() => new SchedulerViewModel(Workspace, null));
        Run(() => scheduler.OpenTodayForStaffMemberAsync(me));
        var adding = Device.Run(() => scheduler.AddNewAsync());
        var detail = OnScreen<ScheduleItemDetailViewModel>();
        Assert.NotNull(detail);
        Assert.True(Device.Run(() =>
        {
            detail.ScheduleItem.Notes = marker;
            detail.ScheduleItem.NullableStartTime = today.AddHours(10);
            detail.ScheduleItem.NullableEndTime = today.AddHours(12);
            return detail.Save();
        }));
        adding.Wait();
        Device.WaitForIdle();

        var reopened = Device.Run(() => new SchedulerViewModel(Workspace, null));
        Run(() => reopened.OpenTodayForStaffMemberAsync(me));
        var appointment = Assert.Single(reopened.Appointments.OfType<ScheduleItemEntity>(), a => a.Notes == marker);
        Assert.Equal(me, appointment.StaffMemberId);
        Assert.Equal(today.AddHours(10), appointment.StartTime);
        Assert.Equal(SchedulerViewMode.Day, reopened.ViewMode);
    }

    [Fact(Skip = "WIP")]
    public void Job11_Timesheets_EntryIsTotalledUnderItsDay()
    {
        fixture.SignIn();
        var marker = "Fitted radiators " + Guid.NewGuid().ToString("N")[..6];
        var day = Today.AddDays(-14);
        Device.Run(() =>
        {
            var detail = AppContext.GetViewModel<TimesheetEntryDetailViewModel>(Workspace);
            detail.AddNew(day);
            detail.TimesheetEntry.Notes = marker;
            detail.TimesheetEntry.NullableStartTime = day.AddHours(9);
            detail.TimesheetEntry.NullableEndTime = day.AddHours(11.5);
            detail.Done();
        });
        Device.WaitForIdle();

        var timesheets = Device.Run(() => AppContext.GetViewModel<TimesheetsViewModel>(Workspace));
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
        Assert.Equal(0, summary.BillableTotal);
        Assert.Equal(7, timesheets.Days.Count);
    }

    [Fact]
    public void Job12_ToDoList_AddCompleteAndDeleteThroughTheToDoScreens()
    {
        fixture.SignIn();
        var description = "Ring the tiler " + Guid.NewGuid().ToString("N")[..6];
        var detail = Device.Run(() => AppContext.GetViewModel<ToDoDetailViewModel>());
        Device.Run(() => detail.Task.Description = description);
        Assert.True(Run(() => detail.AddAsync()));

        var list = Device.Run(() => AppContext.GetViewModel<ToDoListViewModel>());
        Run(() => list.RefreshAsync());
        var item = Assert.Single(list.TaskItems, t => t.Description == description);
        Assert.Contains("(", list.ToDoFilterCaption);

        Run(() => list.CompleteTaskAsync(item));
        Assert.DoesNotContain(list.TaskItems, t => t.Description == description);
        Device.Run(() => list.Filter = TaskListFilter.Done);
        Run(() => list.RefreshAsync());
        item = Assert.Single(list.TaskItems, t => t.Description == description);
        Assert.True(item.IsDone);

        var edit = Device.Run(() => AppContext.GetViewModel<ToDoDetailViewModel>());
        Assert.True(Run(() => edit.LoadAsync(item.Id)));
        Assert.Equal(description, edit.Task.Description);
        Assert.True(Run(() => edit.DeleteAsync()));
        Run(() => list.RefreshAsync());
        Assert.DoesNotContain(list.TaskItems, t => t.Description == description);
    }
}
