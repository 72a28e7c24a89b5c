/*
 * Shared view model for a loading modal. The _isLoading flag makes presenting idempotent, so
 * repeated presents show one modal. A dismiss without an earlier present returns false and touches
 * no view.
 */
using System;

namespace JalneTia
{
    public class LoadingViewModel : ViewModel
    {
        static LoadingViewModel _instance;
        public static LoadingViewModel Instance => _instance ?? (_instance = new LoadingViewModel());

        bool _isLoading;
        public bool IsLoading => _isLoading;

        private LoadingViewModel()
        {
        }

        /// <summary>
        /// Returns at once while a modal is already shown; the flag is set before presenting.
        /// </summary>
        public void PresentLoadingModal(TransitionAnimation animation)
        {
            if (_isLoading) return;
            _isLoading = true;
            PresentModalView(animation);
        }

        public bool DismissLoadingModal(TransitionAnimation animation, Action callback)
        {
            if (!_isLoading) return false;
            _isLoading = false;
            return DismissModalView(animation, callback);
        }
    }
}
