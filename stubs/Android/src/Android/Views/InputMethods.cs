// Stands in for Android.Views.InputMethods (Mono.Android): the soft keyboard manager records whether the keyboard is shown and for which view (its window laying out again when that changes), and lists the installed keyboards; IME action ids.
using Android.OS;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeMaskAction = 255, ImeFlagNoExtractUi = 268435456, ImeFlagNoEnterAction = 1073741824, ImeFlagNoFullscreen = 33554432 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { None = 0, Implicit = 1, Forced = 2 }

    [Flags]
    public enum ShowSoftInputFlags { None = 0, Implicit = 1, Forced = 2 }

    public class InputMethodInfo : Java.Lang.Object
    {
        public InputMethodInfo(string packageName) { PackageName = packageName; }
        public string PackageName { get; }
    }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>Whether the soft keyboard is up, and the view it types into.</summary>
        public bool IsSoftInputShown { get; private set; }
        public View ServedView { get; private set; }
        public bool IsActive => IsSoftInputShown;
        public bool IsAcceptingText => IsSoftInputShown;

        /// <summary>The keyboards installed on the device; a host adds them.</summary>
        public IList<InputMethodInfo> InputMethodList { get; } = new List<InputMethodInfo>();

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            SetShown(view != null, view);
            return IsSoftInputShown;
        }

        public bool ShowSoftInput(View view, ShowSoftInputFlags flags) => ShowSoftInput(view, (ShowFlags)flags);

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var wasShown = IsSoftInputShown;
            SetShown(false, null);
            return wasShown;
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, int flags) => HideSoftInputFromWindow(windowToken, (HideSoftInputFlags)flags);
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => SetShown(!IsSoftInputShown, ServedView);
        public void ToggleSoftInput(int showFlags, int hideFlags) => SetShown(!IsSoftInputShown, ServedView);
        public void ToggleSoftInputFromWindow(IBinder windowToken, ShowSoftInputFlags showFlags, HideSoftInputFlags hideFlags) => SetShown(!IsSoftInputShown, ServedView);
        public void RestartInput(View view) { }
        public bool IsActiveView(View view) => ServedView == view;

        /// <summary>The window the keyboard opens or closes over lays out again, as it does when it resizes for the keyboard.</summary>
        void SetShown(bool shown, View view)
        {
            var root = (view ?? ServedView)?.RootView;
            var changed = shown != IsSoftInputShown;
            IsSoftInputShown = shown;
            ServedView = shown ? view : null;
            if (changed)
                root?.ViewTreeObserver.DispatchOnGlobalLayout();
        }
    }

    public class EditorInfo : Java.Lang.Object
    {
        public ImeAction ImeOptions { get; set; }
        public Android.Text.InputTypes InputType { get; set; }
        public string ActionLabel { get; set; }
    }

    public interface IInputConnection : Android.Runtime.IJavaObject, IDisposable
    {
        bool CommitText(Java.Lang.ICharSequence text, int newCursorPosition);
    }
}
