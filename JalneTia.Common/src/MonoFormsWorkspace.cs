/*
 * A navigation page that hands pushing and popping of views to a workspace navigation service
 * resolved from AppContext, passing itself as the target.
 */
namespace JalneTia
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using Microsoft.Maui.Controls;
	using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

	public class MonoFormsWorkspace : NavigationPage, IFormWorkspace
	{
		private readonly IWorkspaceNavigationService _workspaceNavigationService;

		public MonoFormsWorkspace()
		{
			_workspaceNavigationService = AppContext.GetService<IWorkspaceNavigationService>();
		}

		public MonoFormsWorkspace(Page page) : base(page)
		{
			_workspaceNavigationService = AppContext.GetService<IWorkspaceNavigationService>();
		}

		/// <summary>
		/// A copy of the navigation stack with the bottom page first, so a later push or pop does
		/// not change a sequence already taken.
		/// </summary>
		public IEnumerable<Page> PageCollection => Navigation.NavigationStack.ToList();

		public async Task PushViewAsync(IView view, bool animated = true)
		{
			// Only views that are pages can be pushed; anything else throws ArgumentException.
			if (view is not Page viewAsPage)
			{
				throw new ArgumentException($"View {view.GetType()} must be {typeof(Page)}");
			}

			await _workspaceNavigationService.PushViewAsync(this, viewAsPage, animated);
		}

		public async Task PopViewAsync(bool animated = true)
		{
			await _workspaceNavigationService.PopViewAsync(this, animated);
		}
	}
}
