using Newtonsoft.Json;
using System.Text;

namespace JalneTia;

public class UserActionLog : IUserActionLog
{
    const int _maxQueueSize = 30;

    private static UserActionLog _instance;

    /// <summary>
    /// Each read deserializes a new queue from user settings, so changes are lost unless written
    /// back with SetValue, as LogAction does.
    /// </summary>
    private LogQueue _userActions
    {
        get
        {
            var queue = new LogQueue();

            var serializedQueue = UserSettingsHelper.GetValue<string>(nameof(UserActionLog));

            if (string.IsNullOrEmpty(serializedQueue))
                return queue;

            queue = JsonConvert.DeserializeObject<LogQueue>(serializedQueue);

            return queue;
        }
    }

    /// <summary>
    /// The first access constructs the instance, which clears the stored log.
    /// </summary>
    public static UserActionLog Instance => _instance ??= new UserActionLog();

    /// <summary>
    /// UserActionLog contructor. Clear log on app initialisation.
    /// </summary>
    public UserActionLog()
    {
        // clear user action log on app startup.
        UserSettingsHelper.SetValue(nameof(UserActionLog), string.Empty);
    }

    /// <summary>
    /// Log a user action onto the user action log queue.
    /// </summary>
    /// <param name="action">The <see cref="UserAction"/> being logged.</param>
    public void LogAction(UserAction action)
    {
        var queue = _userActions;

        // Overwrites any timestamp the caller set, using local device time.
        action.Timestamp = DateTime.Now;

        // remove oldest item if queue is full.
        if (queue.Count == _maxQueueSize)
            queue.Dequeue();

        queue.Enqueue(action);

        // persist queue.
        UserSettingsHelper.SetValue(nameof(UserActionLog), JsonConvert.SerializeObject(queue));
    }

    /// <summary>
    /// Read log and output actions in human readable format. 
    /// </summary>
    public string PrintLog()
    {
        var printout = new StringBuilder();

        var queue = _userActions;

        while (queue.Any())
        {
            // Dequeuing empties only this copy; the stored log is left intact.
            var action = queue.Dequeue();

            printout.Append($"{action.Timestamp}: {action.ScreenName}-{action.ViewInteractedWithName}\n");
        }

        return printout.ToString();
    }
}
