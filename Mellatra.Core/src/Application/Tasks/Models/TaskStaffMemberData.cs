/*
 * Links one staff member to one task item by their ids.
 */
using System;

namespace Mellatra.Core.Application.Tasks.Models;

public class TaskStaffMemberData
{
    public Guid Id { get; set; }
    public Guid TaskItemId { get; set; }
    public Guid StaffMemberId { get; set; }
}
