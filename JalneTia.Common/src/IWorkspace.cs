/*
 * Defines a container holding an ordered set of views with a current one, where views are pushed
 * and popped with a transition, cleared on request, and observed through before/after and change
 * events.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia
{
    public interface IWorkspace
    {
        IView[] Views { get; }

        IView CurrentView { get; }

        IMasterDetailWorkspaceContainer WorkspaceContainerView { get; set; }

        bool IsRestoredWorkspace { get; set; }

        ITabbedViewModel TabbedViewModel { get; set; }

        /// <summary>
        /// Handlers return a Task rather than void, and TriggerFinaliseCurrentView likewise returns
        /// a Task so the finalising work can be awaited.
        /// </summary>
        event Func<Task> FinaliseCurrentView;

        void PushView(IView view, TransitionAnimation animation);

        bool PopView(object requestor, TransitionAnimation animation);

        bool ClearViews(object requestor);

        bool CanClearViews();

        bool IsPopoverChild();

        event EventHandler ViewsChanged;

        event EventHandler BeforePushView;

        event EventHandler AfterPushView;

        event EventHandler BeforePopView;

        event EventHandler AfterPopView;

        Task TriggerFinaliseCurrentView();

        Task PushViewAsync(IView view, TransitionAnimation animation);

        Task<bool> PopViewAsync(object requestor, TransitionAnimation animation);
    }
}
