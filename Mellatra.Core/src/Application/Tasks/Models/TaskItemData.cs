/*
 * Carries one task item: who created it and when, optional due and completion times, its category,
 * description and linked staff member records.
 */
using System;
using System.Collections.Generic;

namespace Mellatra.Core.Application.Tasks.Models;

public class TaskItemData
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public Guid CreatedBy { get; set; }
    public DateTime? DueDate { get; set; }
    public DateTime? CompletedOn { get; set; }
    public TaskCategoryData TaskCategory { get; set; }
    public string Description { get; set; } = "";
    public List<TaskStaffMemberData> TaskStaffMembers { get; set; }
}
