/*
 * Prepares a new timesheet entry. It gives the entry a fresh Id, adds it to the shared domain
 * context, records the current staff member's name and the current time as its creator details,
 * and links it to the given staff member and job.
 */
using System;

namespace JalneTia
{
    public static class TimesheetHelper
    {
        public static void InitNewTimesheetEntry(TimesheetEntryEntity newTimesheetEntry, StaffMemberEntity staffMember, JobEntity job)
        {
            newTimesheetEntry.Id = Guid.NewGuid();   // Use Guid() or else risk getting timestamp conflicts from other devices
            MellatraDomainContext.Default.TimesheetEntries.Add(newTimesheetEntry);

            newTimesheetEntry.CreatedBy = AppContext.Current.StaffMember.FullName;
            newTimesheetEntry.CreatedOn = AppContext.Current.GetNow();
            newTimesheetEntry.StaffMember = staffMember;
            newTimesheetEntry.Job = job;
        }
    }
}
