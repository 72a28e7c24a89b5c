/*
 * Pops a flyout list's detail workspace back to its first view, one unanimated pop at a time.
 * Returns false if there is no workspace or any pop fails, and true otherwise, including when one
 * view or none remains.
 */
using System.Threading.Tasks;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia.Common.Pages.Common.Controls;

public static class FlyoutViewExtensions
{
	public static async Task<bool> ClearDetailNavigationAsync(this IFlyoutListView flyoutListView)
	{
		IWorkspace? detailWorkspace = flyoutListView.GetDetailWorkspaceFunc?.Invoke();
		if (detailWorkspace is null)
			return false;

		var views = detailWorkspace?.Views ?? Array.Empty<IView>();
		if (views.Length <= 1)
			return true;

		// Pops one fewer than the view count: with 3 views it pops twice and stops at the first
		// view.
		for (int i = 0; i < views.Length - 1; i++)
		{
			bool isSuccess = await detailWorkspace.PopViewAsync(flyoutListView, TransitionAnimation.None);
			if (!isSuccess)
				return false;
		}

		return true;
	}
}
