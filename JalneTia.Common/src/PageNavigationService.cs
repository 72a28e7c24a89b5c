/*
 * Implements page navigation by handing work to the view model and its workspace. It pushes and
 * pops views on a workspace and presents or dismisses modal and sheet views, each in a blocking
 * and an awaitable form. The push methods assign the workspace to the view model first, and the
 * back methods later use it to find where to pop from.
 */
using System.Threading.Tasks;

namespace JalneTia
{
    public class PageNavigationService : IPageNavigationService
    {
        public void NavigateTo(ViewModel viewModel, IWorkspace workspace, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            viewModel.Workspace = workspace;
            viewModel.PushViewOnToWorkspace(animation);
        }

        /// <summary>
        /// Unlike NavigateTo, this pushes viewModel.View straight through the workspace instead of
        /// through the view model's own push method.
        /// </summary>
        public async Task NavigateToAsync(ViewModel viewModel, IWorkspace workspace, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            viewModel.Workspace = workspace;
            await workspace.PushViewAsync(viewModel.View, animation);
        }

        public void NavigateBack(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            viewModel.PopViewFromWorkspace(animation);
        }

        public async Task NavigateBackAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            await viewModel.Workspace.PopViewAsync(viewModel, animation);
        }

        public void ShowModal(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            viewModel.PresentModalView(animation);
        }

        public Task ShowModalAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            return viewModel.PresentModalViewAsync(animation);
        }

        public async Task ShowSheetModalAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            await viewModel.PresentSheetModalViewAsync(animation);
        }

        public void DismissModal(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            viewModel.DismissModalView(animation);
        }

        public async Task DismissModalAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide)
        {
            await viewModel.DismissModalViewAsync(animation);
        }

        public IWorkspace GetCurrentWorkspace()
        {
            var mainViewModelWorkspace = AppContext.Current.MainViewModel.Workspace;
            // Falls back to the main workspace when the stack is empty or its top entry has no
            // workspace. The main workspace is read first, so MainViewModel must exist even when
            // the stack has entries.
            return AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.Workspace ?? mainViewModelWorkspace;
        }
    }
}
