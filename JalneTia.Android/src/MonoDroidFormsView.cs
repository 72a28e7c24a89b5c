/*
 * Hosts a Xamarin.Forms page (MonoFormsView) inside a MonoDroidView by turning the page into a
 * support fragment and adding it through a fragment manager. That manager is the workspace's when
 * it has one, otherwise the main activity's. Views with the default presentation style are
 * inserted at construction; PreparingViewForDialog shows the view as a dialog fragment instead. On
 * unbind the fragment is detached and the page is disposed. After RestoreView sets a flag, Restore
 * moves the fragment's view back into this view's content. Status bar settings are read from the
 * page, and back presses go to the page first, sending the app to the home screen if the page does
 * not handle them.
 */
using System;
using AndroidX.Fragment.App;
using Xamarin.Forms;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using Xamarin.Forms.Platform.Android;
using Context = Android.Content.Context;
using Android.Content;
using Android.App;

namespace JalneTia
{
    public class MonoDroidFormsView : MonoDroidView
    {
        private MonoFormsView _formsView;
        private Fragment _fragment;
        private FormsDialogFragment _dialogFragment;

        private bool _needRestoration;
        public Color StatusBarColor
        {
            get
            {
                // With no page this returns Default. When the page's status bar colour is null or
                // default, the page background colour is used instead.
                if (_formsView == null)
                {
                    return Xamarin.Forms.Color.Default;
                }

                if (_formsView.StatusBarColor.IsNullOrDefault())
                {
                    return _formsView.BackgroundColor;
                }

                return _formsView.StatusBarColor;
            }
        }

        public StatusBarType StatusBarTextColor
        {
            get
            {
                if (_formsView == null)
                {
                    // With no page attached, the text style falls back to Dark.
                    return StatusBarType.Dark;
                }

                return _formsView.StatusBarType;
            }
        }

        public MonoDroidFormsView(MainActivity mainActivity, MonoFormsView formsView) : base(
            mainActivity, formsView.ViewModel)
        {
            ConvertFormsToAndroidView(formsView);
        }

        private void InitializeAutomationId(object sender, ViewInitializedEventArgs e)
        {
            var view = e.View;

            // StyleId is copied into AutomationId and the native content description only when the
            // view has a StyleId and no AutomationId yet, so an explicit id is never overwritten.
            if (view == null || String.IsNullOrEmpty(view.StyleId) || !String.IsNullOrEmpty(view.AutomationId))
            {
                return;
            }

            e.NativeView.ContentDescription = e.View.StyleId;
            e.View.AutomationId = e.View.StyleId;
        }

        private void ConvertFormsToAndroidView(MonoFormsView formsView)
        {
            _formsView = formsView;

            // If it the Root page then we must display it immediately
            // to avoid no stack instance for pages during restoration
            // after application is killed by the system.
            if (this.ViewModel.ViewPresentationStyle == ViewPresentationStyle.Default)
            {
                InsertFragmentForWorkspace(GetFragmentManager());
            }
        }

        private FragmentManager GetFragmentManager()
        {
            var workspace = this.ViewModel?.Workspace as MonoDroidWorkspace;
            // The workspace's manager is preferred. The main activity's manager is used when there
            // is no MonoDroidWorkspace or it has no manager set yet.
            if (workspace == null || workspace.FragmentManager == null)
            {
                return this.MainActivity.GetFragmentManager();
            }

            return workspace.FragmentManager;
        }

        public void PreparingViewForDialog()
        {
            var fragmentManager = GetFragmentManager();
            var fragmentTransaction = fragmentManager.BeginTransaction();
            // Any existing "forms_dialog" fragment is removed in the same transaction that shows
            // the new one, so this manager never holds two of them. The transaction is also added
            // to the back stack.
            var prev = fragmentManager.FindFragmentByTag("forms_dialog");
            if (prev != null)
            {
                fragmentTransaction.Remove(prev);
            }
            fragmentTransaction.AddToBackStack(null);
            _dialogFragment = new FormsDialogFragment(this);
            _dialogFragment.Show(fragmentTransaction, "forms_dialog");
        }

        public void CreateFragment()
        {
            _fragment = _formsView?.CreateSupportFragment(this.Context);
        }

        public void InsertFragmentForWorkspace(FragmentManager fragmentManager)
        {
            CreateFragment();

            var rootLayout = 2131427395;

            // The content layout is set before InflateFragmentIntoWorkspace adds the fragment by
            // container id.
            SetContentView(rootLayout);

            SetBackgroundColor(_formsView.BackgroundColor.ToAndroid());

            InflateFragmentIntoWorkspace(fragmentManager);
        }

        private void InflateFragmentIntoWorkspace(FragmentManager fragmentManager)
        {
            // The add is skipped when there is no fragment or the manager has already saved its
            // state, because AndroidX refuses to commit transactions after state is saved.
            if (_fragment == null || fragmentManager.IsStateSaved)
            {
                return;
            }

            var transaction = fragmentManager.BeginTransaction();

            transaction.Add(2131230898, _fragment, "forms_view");

            // The commit is skipped while the activity is finishing, but the fragment manager is
            // still recorded on the workspace.
            if (!MainActivity.Instance.IsFinishing)
            {
                transaction.Commit();
            }

            SetFragmentMangerToView(fragmentManager);
        }

        private void SetFragmentMangerToView(FragmentManager fragmentManager)
        {
            var workspace = this.ViewModel.Workspace as MonoDroidWorkspace;
            // The first manager recorded on a workspace wins; later calls never replace it.
            if (workspace == null || workspace.FragmentManager != null)
            {
                return;
            }

            workspace.FragmentManager = fragmentManager;
        }

        public void DetachFragment(FragmentManager fragmentManager)
        {
            if (_fragment == null || fragmentManager.IsStateSaved || _fragment.IsDetached)
            {
                return;
            }

            if (!MainActivity.Instance.IsFinishing && fragmentManager != null)
            {
                // The top back-stack entry is popped before the detach.
                fragmentManager.PopBackStack();
            }

            // The detach only goes ahead if this manager still holds the fragment.
            if (!fragmentManager.Fragments.Contains(_fragment))
            {
                return;
            }

            var transaction = fragmentManager.BeginTransaction();
            transaction.Detach(_fragment);

            if (!MainActivity.Instance.IsFinishing)
            {
                transaction.Commit();
            }
        }

        public void UpdateStatusBarColor(Android.Views.Window window)
        {
            // The window needs this flag for SetStatusBarColor to take effect.
            window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
            window.SetStatusBarColor(StatusBarColor.ToAndroid());
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override void RestoreView()
        {
            base.RestoreView();

            // Altering and setting fragment manager out of this context causes exception
            // android.os.TransactionTooLargeException: data parcel size

            _needRestoration = true;
        }

        public void Restore()
        {
            // The variable named fragmentManager actually holds the manager's fragment list.
            // Restoration only happens when this view's fragment is in that list.
            var fragmentManager = GetFragmentManager()?.Fragments;

            if (fragmentManager == null)
            {
                return;
            }

            if (fragmentManager.Contains(_fragment))
            {
                RestoreFragment();
            }
        }

        private void RestoreFragment()
        {
            // The flag is cleared at the end, so each RestoreView allows at most one move of the
            // view.
            if (!_needRestoration || _fragment == null || _fragment.View == null)
            {
                return;
            }

            var view = _fragment.View;

            // Its better to remove it from here since its parent may have altered by Android OS before this point of activity's lifecycle
            if (view.Parent != null)
            {
                var parent = view.Parent as Android.Views.View;
                if (parent != null)
                {
                    // When the fragment view has a parent View, that parent is moved instead,
                    // carrying the fragment view with it into this view's content.
                    view = parent;
                }
            }

            view.RemoveFromParent();

            SetContentView(view);

            _needRestoration = false;
        }

        protected override void OnUnbind()
        {
            base.OnUnbind();

            // The fragment is detached before the page is disposed.
            DetachFragment(GetFragmentManager());

            _formsView.Dispose();
        }

        public void DismissDialog()
        {
            // The dialog fragment is detached first, then dismissed. Both calls do nothing if no
            // dialog was shown.
            _dialogFragment?.DetachFragment();
            _dialogFragment?.Dismiss();
        }

        protected override void OnDialogBackPressed()
        {
            OnBackButtonPressed();
        }

        public void OnBackButtonPressedOnWorkspace()
        {
            OnBackButtonPressed();
        }

        private void OnBackButtonPressed()
        {
            // A true result means the page handled the press. Otherwise a home intent with NewTask
            // is started, so the activity is not closed.
            if (_formsView.SendBackButtonPressed())
            {
                return;
            }

            //send application to the home screen
            Intent intent = new Intent(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryHome);
            intent.SetFlags(ActivityFlags.NewTask);
            MainActivity.Instance.StartActivity(intent);
        }
    }
}
