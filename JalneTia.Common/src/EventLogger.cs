using System.Text;

namespace JalneTia;

/// <summary>
/// The app's diagnostic event log, kept in memory with the time of each event, for the debug info
/// screen to read out or clear.
/// </summary>
public static class EventLogger
{
    private static readonly StringBuilder Log = new StringBuilder();

    public static void LogEvent(string message)
    {
        lock (Log)
        {
            Log.AppendLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}");
        }
    }

    public static string ReadLog()
    {
        lock (Log)
        {
            return Log.ToString();
        }
    }

    public static void ClearLog()
    {
        lock (Log)
        {
            Log.Clear();
        }
    }
}
