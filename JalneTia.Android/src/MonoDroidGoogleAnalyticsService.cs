/*
 * Turns each reporting call into a line on the debug output prefixed with "Analytics: ". Timings
 * share one dictionary of stopwatches keyed by trace name: a start replaces any running stopwatch
 * under that name, and a stop logs the elapsed time and removes the entry. GetReferrerInfo queries
 * the install referrer, parses it as a query string and builds at most one attribution tag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;

namespace JalneTia
{
    /// <summary>
    /// Stand-in for Google Analytics and Firebase performance traces: events, screens and dimensions go
    /// to the debug log, load and upload times are timed here and logged when stopped, and the install
    /// referrer comes from the Play Install Referrer client, its utm_ parameters giving the attribution tag.
    /// </summary>
    public class MonoDroidGoogleAnalyticsService : IGoogleAnalyticsService
    {
        private readonly Context _context;
        /// <summary>
        /// Screen traces are keyed as "{screenName}_{captureType}". Upload traces use two fixed
        /// keys, so only one upload and one total-upload timing can run at once.
        /// </summary>
        private readonly Dictionary<string, Stopwatch> _traces = new Dictionary<string, Stopwatch>();
        private const string UploadTrace = "upload";
        private const string TotalUploadTrace = "total_upload";

        public MonoDroidGoogleAnalyticsService(Context context)
        {
            _context = context;
        }

        public void SendEvent(string category, string actionName, string label, float value)
        {
            Log($"event {category}/{actionName}/{label} = {value}");
        }

        public void SendScreen(string screenName)
        {
            Log($"screen {screenName}");
        }

        public void SendCustomDimension(string screenView, string industry, bool isAdmin, string subscriptionType, string role, int? companySize, bool isTestUser)
        {
            Log($"dimensions {screenView}: industry={industry} admin={isAdmin} subscription={subscriptionType} role={role} size={companySize} test={isTestUser}");
        }

        public async Task<(string, List<SignupAttributionTag>)> GetReferrerInfo()
        {
            using (var client = new InstallReferrerClient())
            {
                var referrer = await client.GetInstallReferrerString();
                var tags = new List<SignupAttributionTag>();

                if (!string.IsNullOrEmpty(referrer))
                {
                    // Splits on '&', then on the first '=' only, so a value that contains '='
                    // stays whole. For example, "utm_source=a%20b&x" gives utm_source → "a b" and
                    // x → an empty string.
                    var parameters = referrer.Split('&')
                        .Select(p => p.Split(new[] { '=' }, 2))
                        .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty);
                    // Read only when a referrer string exists. Zero or a negative value leaves
                    // VisitDate null.
                    var clickSeconds = await client.GetReferrerClickTimestampSeconds();

                    // Missing utm_ keys become null fields; the tag is still added.
                    tags.Add(new SignupAttributionTag
                    {
                        Source = parameters.GetValueOrDefault("utm_source"),
                        Medium = parameters.GetValueOrDefault("utm_medium"),
                        Campaign = parameters.GetValueOrDefault("utm_campaign"),
                        TagContent = parameters.GetValueOrDefault("utm_content"),
                        VisitDate = clickSeconds > 0 ? DateTimeOffset.FromUnixTimeSeconds(clickSeconds).UtcDateTime : (DateTime?)null
                    });
                }

                // The raw string is returned as well. With a null or empty referrer, the list is
                // empty.
                return (referrer, tags);
            }
        }

        public void StartLoadTime(string screenName, GACaptureType captureType) => StartTrace($"{screenName}_{captureType}");

        public void StopLoadTime(string screenName, GACaptureType captureType) => StopTrace($"{screenName}_{captureType}");

        public void StartLoadTime(string traceName) => StartTrace(traceName);

        public void StopLoadTime(string traceName) => StopTrace(traceName);

        /// <summary>
        /// Discards the timing without logging it.
        /// </summary>
        public void CancelLoadTime(string traceName) => _traces.Remove(traceName);

        /// <summary>
        /// Only the upload traces pass a detail, so only they log a start line.
        /// </summary>
        public void StartUploadTime(string fileExtension, int? fileSize) => StartTrace(UploadTrace, $"{fileExtension} {fileSize}");

        public void StopUploadTime() => StopTrace(UploadTrace);

        public void StartTotalUploadTime(int numberOfFiles) => StartTrace(TotalUploadTrace, $"{numberOfFiles} files");

        public void StopTotalUploadTime() => StopTrace(TotalUploadTrace);

        private void StartTrace(string name, string detail = null)
        {
            // Assigning by index overwrites a running stopwatch with the same name, which restarts
            // its timing.
            _traces[name] = Stopwatch.StartNew();
            if (detail != null)
            {
                Log($"trace {name} started: {detail}");
            }
        }

        private void StopTrace(string name)
        {
            // Stopping an unknown or already stopped trace does nothing.
            if (_traces.Remove(name, out var stopwatch))
            {
                Log($"trace {name}: {stopwatch.ElapsedMilliseconds} ms");
            }
        }

        private static void Log(string message)
        {
            Debug.WriteLine("Analytics: " + message);
        }
    }
}
