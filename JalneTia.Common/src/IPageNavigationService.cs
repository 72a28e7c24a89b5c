/*
 * Navigation between view models: push within a workspace, go back, show a modal or a sheet,
 * dismiss a modal, and read the current workspace. Most actions have sync and async forms, and
 * every animation parameter defaults to Slide.
 */
using System.Threading.Tasks;

namespace JalneTia
{
	public interface IPageNavigationService
	{
		/// <summary>
		/// Only forward navigation takes an IWorkspace; back and modal calls work from the view
		/// model alone.
		/// </summary>
		void NavigateTo(ViewModel viewModel, IWorkspace workspace, TransitionAnimation animation = TransitionAnimation.Slide);
		Task NavigateToAsync(ViewModel viewModel, IWorkspace workspace, TransitionAnimation animation = TransitionAnimation.Slide);
		void NavigateBack(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide);
		Task NavigateBackAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide);
		void ShowModal(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide);
		Task ShowModalAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide);
		/// <summary>
		/// The sheet modal has only an async form.
		/// </summary>
		Task ShowSheetModalAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide);
		void DismissModal(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide);
		Task DismissModalAsync(ViewModel viewModel, TransitionAnimation animation = TransitionAnimation.Slide);
		/// <summary>
		/// Returns the workspace that NavigateTo callers can pass in.
		/// </summary>
		IWorkspace GetCurrentWorkspace();
	}
}
