/*
 * Converts a task-to-staff-member link into its entity form by copying its three ids. A null input
 * returns null instead of throwing.
 */
using Mellatra.Core.Application.Tasks.Models;

namespace JalneTia.Common.Application.Tasks.Extensions;

public static class TaskStaffMemberDataExtensions
{
    public static TaskStaffMemberEntity ToEntity(this TaskStaffMemberData taskStaffMember)
    {
        if (taskStaffMember is null)
            return null;
        
        return new TaskStaffMemberEntity
        {
            Id = taskStaffMember.Id,
            TaskItemId = taskStaffMember.TaskItemId,
            StaffMemberId = taskStaffMember.StaffMemberId
        };
    }
}
