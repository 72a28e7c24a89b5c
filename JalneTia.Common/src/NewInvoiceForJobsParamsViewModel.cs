/*
 * Shows job invoice options on a pushed screen and reports the result once through a callback.
 * Edit must run first: it keeps the caller's own options object, which the screen changes in
 * place, and it keeps the callback.
 */
using System;

namespace JalneTia
{
    /// <summary>
    /// Invoice creation options for jobs; Done hands the options to the caller, Cancel hands back
    /// null.
    /// </summary>
    public class NewInvoiceForJobsParamsViewModel : ViewModel
    {
        private Action<NewInvoiceForJobsParams> _callback;

        public NewInvoiceForJobsParamsViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public NewInvoiceForJobsParams NewInvoiceForJobsParams { get; private set; }

        public void Edit(NewInvoiceForJobsParams newInvoiceForJobsParams, Action<NewInvoiceForJobsParams> callback)
        {
            NewInvoiceForJobsParams = newInvoiceForJobsParams;
            _callback = callback;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void Done()
        {
            // The screen is popped before the callback runs, so any screen the caller pushes next
            // lands on the one beneath.
            PopViewFromWorkspace();
            _callback?.Invoke(NewInvoiceForJobsParams);
        }

        public void Cancel()
        {
            PopViewFromWorkspace();
            _callback?.Invoke(null);
        }
    }
}
