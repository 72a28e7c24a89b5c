// Stand-in for Mono.Android's Java.Util classes the code calls (TimeZone, Locale), the
// java.util.concurrent interfaces the bindings name (IExecutorService), and the exception types
// that keep the Java.Util.Logging, Java.Security and Java.Sql namespaces the code imports.
using Android.Runtime;

namespace Java.Util
{
    [Register("java/util/TimeZone", DoNotGenerateAcw = true)]
    public partial class TimeZone : Java.Lang.Object
    {
        readonly TimeZoneInfo zone;

        TimeZone(TimeZoneInfo zone)
        {
            this.zone = zone;
        }

        public static TimeZone Default => new TimeZone(TimeZoneInfo.Local);

        /// <summary>The Olson id, e.g. "Europe/London"; a zone without one ("Local") reads as "GMT".</summary>
        public string ID => TimeZoneInfo.TryConvertWindowsIdToIanaId(zone.Id, out var iana) ? iana : zone.Id == "Local" ? "GMT" : zone.Id;

        public string DisplayName => zone.DisplayName;
    }

    [Register("java/util/Locale", DoNotGenerateAcw = true)]
    public sealed partial class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo culture;

        Locale(System.Globalization.CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);

        public static Locale ForLanguageTag(string languageTag)
        {
            try
            {
                return new Locale(System.Globalization.CultureInfo.GetCultureInfo(languageTag ?? ""));
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                return new Locale(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public string Language => culture.TwoLetterISOLanguageName == "iv" ? "" : culture.TwoLetterISOLanguageName;

        public string ToLanguageTag() => culture.Name == "" ? "und" : culture.Name;

        public override string ToString() => culture.Name.Replace('-', '_');
    }
}

namespace Java.Util.Concurrent
{
    [Register("java/util/concurrent/Executor", "", "Java.Util.Concurrent.IExecutorInvoker")]
    public partial interface IExecutor : IJavaObject
    {
        void Execute(Java.Lang.IRunnable command);
    }

    [Register("java/util/concurrent/ExecutorService", "", "Java.Util.Concurrent.IExecutorServiceInvoker")]
    public partial interface IExecutorService : IExecutor
    {
        /// <summary>
        /// Only shutdown and isShutdown are declared here; Java's ExecutorService also has submit,
        /// invokeAll, shutdownNow and awaitTermination, among others.
        /// </summary>
        void Shutdown();
        bool IsShutdown { get; }
    }
}

namespace Java.Util.Logging
{
    [Register("java/util/logging/LoggingPermission", DoNotGenerateAcw = true)]
    public sealed partial class LoggingPermission : Java.Lang.Object
    {
    }
}

namespace Java.Security
{
    [Register("java/security/GeneralSecurityException", DoNotGenerateAcw = true)]
    public partial class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException(string message) : base(message) { }
    }
}

namespace Java.Sql
{
    [Register("java/sql/SQLException", DoNotGenerateAcw = true)]
    public partial class SQLException : Java.Lang.Exception
    {
        public SQLException(string message) : base(message) { }
    }
}
