namespace JalneTia
{
    /// <summary>
    /// Ids of the system job statuses, the keys of JobStatuses. A new job starts Unscheduled;
    /// statuses up to Scheduled follow the job's staff and appointments, the later ones are set by
    /// hand. The statuses in between (in progress, completed ...) are not named here.
    /// </summary>
    public enum JobStatusEnum
    {
        Unscheduled = 1,
        Assigned = 2,
        Scheduled = 3,
        Cancelled = 6,
        Deleted = 7,
    }
}
