namespace JalneTia
{
    /// <summary>
    /// Scheduler choices kept between sessions: the view mode, whether external calendar events are
    /// shown, and the staff members a dispatcher has hidden.
    /// </summary>
    public class SchedulerViewModelSettings
    {
        public SchedulerViewMode ViewMode { get; set; }

        public bool ShowExternalEvents { get; set; }

        public Guid[] HiddenStaffMembers { get; set; } = Array.Empty<Guid>();
    }
}
