using System.Globalization;

namespace JalneTia.Common.Application.Loggers
{
    /// <summary>
    /// Keeps the staff locations sent to the server, one line per fix, so the debug screen can show
    /// them as a route on a map or share them as text.
    /// </summary>
    public static class MapLogger
    {
        private static readonly object _sync = new object();

        private static string LogPath => Path.Combine(AppContext.Current.TempDirectory, "map_event_log.txt");

        public static void LogEvent(double latitude, double longitude, bool result)
        {
            var line = string.Join("\t", DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                latitude.ToString(CultureInfo.InvariantCulture), longitude.ToString(CultureInfo.InvariantCulture), result);
            lock (_sync)
            {
                File.AppendAllLines(LogPath, new[] { line });
            }
        }

        /// <summary>
        /// The logged points as the path of a Google Maps directions link: lat,lng/lat,lng/...
        /// </summary>
        public static string ReadLogForUrl()
        {
            return string.Join("/", ReadLines().Select(l => l.Split('\t')).Where(p => p.Length >= 3).Select(p => $"{p[1]},{p[2]}"));
        }

        public static string ReadLogForExport()
        {
            return string.Join(Environment.NewLine, ReadLines().Select(l => l.Replace('\t', ' ')));
        }

        public static void ClearLog()
        {
            lock (_sync)
            {
                File.Delete(LogPath);
            }
        }

        private static string[] ReadLines()
        {
            lock (_sync)
            {
                return File.Exists(LogPath) ? File.ReadAllLines(LogPath) : Array.Empty<string>();
            }
        }
    }
}
