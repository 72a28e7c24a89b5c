/*
 * A notification that carries an alert text and the id of the task it concerns.
 */
using System;

namespace JalneTia;

public class TaskItemNotification : MellatraNotification
{
    public Guid TaskItemId { get; private set; }

    public TaskItemNotification(string alert, Guid taskItemId)
        : base(alert)
    {
        TaskItemId = taskItemId;
    }
}
