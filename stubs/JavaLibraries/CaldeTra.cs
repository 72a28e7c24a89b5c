// Stand-in for the Java side of the CaldeTra session-recording library (com.caldetra.CaldeTra, a static API), which
// this machine lacks: the calls that the app's binding (Com.CaldeTra) makes. There is no CaldeTra service here, so nothing is
// recorded or sent: each call is accepted and kept in the device's log (logcat, tag "CaldeTra"), where a run reads
// the session's key, the user identity, the user values and the screen names tagged.
using Android.Util;
using Java.Interop;

namespace JavaLibraries
{
    static class CaldeTra
    {
        public const string ClassName = "com/caldetra/CaldeTra";
        const string Tag = "CaldeTra";

        public static object Answer(JniCall call)
        {
            var args = call.Arguments;
            Log.Info(Tag, call.Name switch
            {
                "startWithKey" => $"session started with app key {args[0]}",
                "setAutomaticScreenNameTagging" => $"automatic screen name tagging {((bool)args[0] ? "on" : "off")}",
                "setMultiSessionRecord" => $"multi-session record {((bool)args[0] ? "on" : "off")}",
                "setUserIdentity" => $"user identity {args[0]}",
                "setUserProperty" => $"user property {args[0]} = {args[1]}",
                "tagScreenName" => $"screen name tagged: {args[0]}",
                "cancelCurrentSession" => "session cancelled",
                _ => throw new NotSupportedException($"{ClassName}.{call.Name}{call.Signature} is not in the CaldeTra stand-in"),
            });
            return null;
        }
    }
}
