// Stand-in for Mono.Android's Android.Runtime.AndroidEnvironment: an exception that escapes the app's code on the main
// looper is raised through UnhandledExceptionRaiser (a host calls UnhandledException), where a crash reporter sees it
// before the app closes.
namespace Android.Runtime
{
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        public static void UnhandledException(Exception e) => UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(e));
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }

        public Exception Exception { get; }
    }
}
