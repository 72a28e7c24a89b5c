// Stand-in for Xamarin.Kotlin.StdLib's Kotlin.Jvm.Functions.IFunction1 (kotlin.jvm.functions.Function1),
// which the CaldeTra binding names as a callback parameter type.
using Android.Runtime;

namespace Kotlin.Jvm.Functions
{
    [Register("kotlin/jvm/functions/Function1", "", "Kotlin.Jvm.Functions.IFunction1Invoker")]
    public partial interface IFunction1 : IJavaObject
    {
        Java.Lang.Object Invoke(Java.Lang.Object p0);
    }
}
