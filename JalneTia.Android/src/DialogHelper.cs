/*
 * Shows views, action sheets and popovers in Android dialogs and keeps every dialog it opens on
 * one stack. Each Show method (except when a dialog is reused) pushes its new dialog.
 * DismissCurrentDialog pops and dismisses only the top one, so dismissals must follow the reverse
 * order of showing. Action sheets and popovers hook their Dismissed events to
 * DismissCurrentDialog, which assumes the dialog being closed is the one on top. Popovers are
 * anchored to the last touched view, or to the window's decor view when there is no touch to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using JalneTia;
using static Android.Views.ViewGroup;
using FragmentTransaction = Android.App.FragmentTransaction;
using Object = Java.Lang.Object;

namespace JalneTia {
    public class DialogHelper {
        private MainActivity _mainActivity;

        /// <summary>
        /// Exposed so other code can check how many dialogs are open.
        /// </summary>
        public Stack<Dialog> Dialogs => _dialogs;
        private Stack<Dialog> _dialogs = new Stack<Dialog>();
        public DialogHelper(MainActivity mainActivity) {
            _mainActivity = mainActivity;
        }

        public void ShowViewInDialog(MonoDroidView monoDroidView, TransitionAnimation animation) {
            // A dialog already on the stack that holds a matching view is shown again and not
            // pushed a second time.
            var dialog = GetDialogFromStack(monoDroidView) ?? CreateViewDialog(monoDroidView);
            dialog.Show();
        }

        public void ShowActionSheet(ActionSheet actionSheet, bool presentAtLastTouchLocation, bool isAnimated) {
            // Closing the sheet pops whatever dialog is on top at that moment.
            actionSheet.Dismissed += (a, b) => DismissCurrentDialog(TransitionAnimation.Pop);

            Dialog dialog;
            // Below API 23 the default dialog theme is used; from 23 on, a theme with no title bar
            // is used.
            if ((int) Build.VERSION.SdkInt < 23) {
                dialog = new Dialog(_mainActivity);
            } else {
                dialog = new Dialog(_mainActivity, Android.Resource.Style.ThemeNoTitleBar);
            }
            _dialogs.Push(dialog);

            dialog.Window.SetBackgroundDrawable(new ColorDrawable(ColorHelper.PopoverWindowBackground));
            dialog.SetContentView(actionSheet);
            dialog.Show();
        }

        public void ShowActionSheetInPopover(ActionSheet actionSheet, bool presentAtLastTouchLocation, bool isAnimated) {
            actionSheet.Dismissed += (a, b) => DismissCurrentDialog(TransitionAnimation.Pop);
            
            var sourceView = ((Activity)_mainActivity).Window.DecorView;
            object region = null;
            // A touchable region is looked up only when the touched view supports regions;
            // otherwise region stays null.
            if (presentAtLastTouchLocation && MainActivity.LastTouchInfo != null) {
                sourceView = MainActivity.LastTouchInfo.View;
                var view = sourceView as ISupportsTouchableRegions;
                if (view != null) {
                    region = view.GetRegionAtLocation(MainActivity.LastTouchInfo.Location);
                }
            }
            var popoverParameters = new PopoverParameters(actionSheet.SizeInPopover, sourceView, region);
            var popover = new Popover(_mainActivity, popoverParameters);
            popover.AddView(actionSheet);
            // Closing the popover dismisses the action sheet, whose Dismissed handler then pops
            // the dialog.
            popover.Dismissed += (a, b) => actionSheet.Dismiss();
            
            Dialog dialog = new Dialog(_mainActivity);
            _dialogs.Push(dialog);
            var popoverLayout = new PopoverLayout(_mainActivity, popover);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(ColorHelper.PopoverWindowBackground));
            // Clearing DimBehind leaves the screen behind the popover undimmed.
            dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
            dialog.SetContentView(popoverLayout);
            dialog.Show();
        }
        public void ShowViewInPopover(MonoDroidView monoDroidView, bool presentAtLastTouchLocation, bool isAnimated) {
            var workspace = CreateWorkspaceForView(monoDroidView);
            workspace.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            workspace.PushView(monoDroidView, TransitionAnimation.None);

            var sourceView = ((Activity)_mainActivity).Window.DecorView;
            object region = null;
            if (presentAtLastTouchLocation && MainActivity.LastTouchInfo != null) {
                sourceView = MainActivity.LastTouchInfo.View;
                var view = sourceView as ISupportsTouchableRegions;
                if (view != null) {
                    region = view.GetRegionAtLocation(MainActivity.LastTouchInfo.Location);
                }
            }
            var popoverParameters = new PopoverParameters(monoDroidView.SizeInPopover, sourceView, region);
            var popover = new Popover(_mainActivity, popoverParameters);
            popover.AddView(workspace);
            // The dialog is popped only when ClearViews returns true.
            popover.Dismissed += (a, b) => { if (workspace.ClearViews(popover)) DismissCurrentDialog(TransitionAnimation.Pop); };
            
            Dialog dialog = new Dialog(_mainActivity);
            _dialogs.Push(dialog);
            var popoverLayout = new PopoverLayout(_mainActivity, popover);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(ColorHelper.PopoverWindowBackground));
            dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
            dialog.SetContentView(popoverLayout);
            // The touch point is cast to int, which drops the fraction: 120.7 becomes 120.
            if (presentAtLastTouchLocation && MainActivity.LastTouchInfo != null) {
                if (!MainActivity.LastTouchInfo.Location.IsEmpty) {
                    var point = MainActivity.LastTouchInfo.Location;
                    var windowAttributes = dialog.Window.Attributes;
                    windowAttributes.X = (int)point.X;
                    windowAttributes.Y = (int)point.Y;
                    dialog.Window.Attributes = windowAttributes;
                }
            }
            dialog.Show();
        }

        public void DismissCurrentDialog(TransitionAnimation animation) {
            // With no dialogs open, the call does nothing.
            if (_dialogs.Count == 0)
                return;
            
            var dialog = _dialogs.Pop();
            dialog.Dismiss();
        }

        private MonoDroidWorkspace CreateWorkspaceForView(MonoDroidView monoDroidView) {
            var workspace = new MonoDroidWorkspace(_mainActivity);
            // Links the view model to the new workspace so it can push further views in the same
            // dialog.
            monoDroidView.ViewModel.Workspace = workspace;
            return workspace;
        }

        private Dialog CreateViewDialog(MonoDroidView monoDroidView) {
            var workspace = CreateWorkspaceForView(monoDroidView);
            workspace.PushView(monoDroidView, TransitionAnimation.None);

            var dialog = new Dialog(_mainActivity, Android.Resource.Style.ThemeBlackNoTitleBar);
            _dialogs.Push(dialog);
            // On tablets, and only for the default style, the workspace gets a fixed size, is
            // centred in a frame and sits on a dialog background. Phones, and other styles, fill
            // the dialog with the workspace.
            if (ServiceManager.DeviceService.DeviceType != DeviceType.Phone && monoDroidView.ModalDialogStyle == ModalDialogStyle.SystemDefault) {
                dialog.Window.SetBackgroundDrawable(_mainActivity.Resources.GetDrawable(Resource.Drawable.Dialog_ViewDialog));
                workspace.LayoutParameters = new FrameLayout.LayoutParams(monoDroidView.SizeInDialog.Width, monoDroidView.SizeInDialog.Height, GravityFlags.Center);;
                var frame = new FrameLayout(_mainActivity);
                frame.AddView(workspace);
                dialog.SetContentView(frame);
            } else {
                dialog.SetContentView(workspace);
            }
            return dialog;
        }

        private Dialog GetDialogFromStack(MonoDroidView view) {
            if (view is MonoDroidFormsView) {
                // A Stack enumerates from the top, so LastOrDefault returns the earliest pushed
                // match. Only dialogs whose content is the workspace itself can match; framed and
                // popover dialogs never do. Forms views are compared by their view model type,
                // other views by their own type.
                return _dialogs.LastOrDefault(dialog => (dialog.ContentView as MonoDroidWorkspace)?.Views?.Any(contentView => contentView.ViewModel.GetType() == view.ViewModel.GetType()) == true);
            } else {
                return _dialogs.LastOrDefault(dialog => (dialog.ContentView as MonoDroidWorkspace)?.Views?.Any(contentView => contentView.GetType() == view.GetType()) == true);
            }
        }
    }
}
