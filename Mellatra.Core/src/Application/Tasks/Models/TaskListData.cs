/*
 * Groups task items with totals of to-do and done tasks.
 */
using System.Collections.Generic;

namespace Mellatra.Core.Application.Tasks.Models;

public class TaskListData
{
    public List<TaskItemData> TaskItems { get; set; }

    public int TotalToDoTasks { get; set; }
    public int TotalDoneTasks { get; set; }
}
