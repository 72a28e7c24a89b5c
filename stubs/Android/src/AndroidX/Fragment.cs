// Stands in for AndroidX.Fragment (Xamarin.AndroidX.Fragment): Fragment, DialogFragment, FragmentActivity,
// FragmentManager and FragmentTransaction. A committed Add/Replace creates the fragment's view and puts it in the
// container view with that id; Remove takes it out again.
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using View = Android.Views.View;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool IsAdded => Activity != null;
        public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible;
        public FragmentManager ParentFragmentManager => Activity?.SupportFragmentManager;
        public FragmentManager ChildFragmentManager => _child ??= new FragmentManager(Activity);
        FragmentManager _child;

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment not attached to a context.");

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
    }

    public class DialogFragment : Fragment
    {
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Android.App.Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new Android.App.Dialog(Activity);

        public virtual void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        internal void ShowDialog()
        {
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            var view = OnCreateView(LayoutInflater.From(Activity), null, null);
            View = view;
            if (view != null)
                Dialog.SetContentView(view);
            Dialog.Show();
            OnStart();
            OnResume();
        }

        public virtual void Dismiss()
        {
            Dialog?.Dismiss();
            ParentFragmentManager?.BeginTransaction().Remove(this).Commit();
        }

        public virtual void DismissAllowingStateLoss() => Dismiss();
    }

    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager _fragments;

        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this);
    }

    public class FragmentContainerView : FrameLayout
    {
        public FragmentContainerView(Context context) : base(context) { }
        public FragmentContainerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected FragmentContainerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Fragment Fragment { get; internal set; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity _activity;
        readonly List<Fragment> _fragments = new List<Fragment>();
        readonly Stack<List<Action>> _backStack = new Stack<List<Action>>();

        internal FragmentManager(FragmentActivity activity) { _activity = activity; }

        public IList<Fragment> Fragments => _fragments.ToList();
        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => _fragments.LastOrDefault(f => f.Tag == tag);
        public Fragment FindFragmentById(int id) => _fragments.LastOrDefault(f => (f.View?.Parent as View)?.Id == id);
        /// <summary>
        /// Transactions run inside Commit here, so none is ever pending and this always answers
        /// false; AndroidX's runs any queued transactions and answers true if it ran some.
        /// </summary>
        public bool ExecutePendingTransactions() => false;

        /// <summary>
        /// Undoes the top entry at once, in reverse order of its steps; AndroidX's PopBackStack is
        /// asynchronous and only queues the pop.
        /// </summary>
        public void PopBackStack()
        {
            if (_backStack.Count > 0)
                _backStack.Pop().ForEach(undo => undo());
        }

        internal void Add(int containerId, Fragment fragment, string tag, List<Action> undo)
        {
            fragment.Activity = _activity;
            fragment.Tag = tag ?? fragment.Tag;
            _fragments.Add(fragment);
            undo?.Add(() => Remove(fragment, null));
            if (fragment is DialogFragment dialog && containerId == 0)
            {
                dialog.ShowDialog();
                return;
            }
            fragment.OnCreate(null);
            var container = containerId == 0 ? null : _activity?.FindViewById<ViewGroup>(containerId);
            var view = fragment.OnCreateView(LayoutInflater.From(_activity), container, null);
            fragment.View = view;
            if (view != null)
            {
                container?.AddView(view);
                fragment.OnViewCreated(view, null);
            }
            if (container is FragmentContainerView holder)
                holder.Fragment = fragment;
            fragment.OnStart();
            fragment.OnResume();
        }

        internal void Remove(Fragment fragment, List<Action> undo)
        {
            if (!_fragments.Remove(fragment))
                return;
            fragment.OnPause();
            fragment.OnStop();
            var parent = fragment.View?.Parent as ViewGroup;
            parent?.RemoveView(fragment.View);
            fragment.OnDestroyView();
            fragment.OnDestroy();
            undo?.Add(() => Add(parent?.Id ?? 0, fragment, fragment.Tag, null));
            fragment.View = null;
            fragment.Activity = null;
        }

        internal void Push(List<Action> undo) => _backStack.Push(undo);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<Action<List<Action>>> _ops = new List<Action<List<Action>>>();
        bool _addToBackStack;

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { _ops.Add(u => _manager.Add(containerViewId, fragment, tag, u)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            _ops.Add(u =>
            {
                foreach (var f in _manager.Fragments.Where(f => (f.View?.Parent as View)?.Id == containerViewId))
                    _manager.Remove(f, u);
                _manager.Add(containerViewId, fragment, tag, u);
            });
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment) { _ops.Add(u => _manager.Remove(fragment, u)); return this; }
        /// <summary>
        /// Unlike AndroidX, where a detached fragment stays in the manager and only loses its view,
        /// a detach here removes the fragment entirely, so FindFragmentByTag no longer finds it.
        /// </summary>
        public FragmentTransaction Detach(Fragment fragment) => Remove(fragment);
        public FragmentTransaction Show(Fragment fragment) { _ops.Add(u => { if (fragment.View != null) fragment.View.Visibility = ViewStates.Visible; }); return this; }
        public FragmentTransaction Hide(Fragment fragment) { _ops.Add(u => { if (fragment.View != null) fragment.View.Visibility = ViewStates.Gone; }); return this; }
        /// <summary>
        /// The animation ids are ignored, and no animation runs.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        /// <summary>
        /// The name is dropped, so entries cannot be found or popped by name.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) { _addToBackStack = true; return this; }
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        /// <summary>
        /// Runs every step at once, not on the next main-loop pass as in AndroidX, and always
        /// returns 0, where AndroidX returns the back stack entry id or a negative number when the
        /// transaction was not added to the back stack.
        /// </summary>
        public int Commit()
        {
            var undo = new List<Action>();
            _ops.ForEach(op => op(undo));
            undo.Reverse();
            if (_addToBackStack)
                _manager.Push(undo);
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() => Commit();
        public void CommitNowAllowingStateLoss() => Commit();
    }
}
