using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia.Common.Presentation.UserInterfaces
{
	public class PageManager : IPageManager
	{
		public Page CreatePage(IView view)
		{
			// A view that is already a Page is returned unchanged; any other view gets wrapped in
			// a NativeContentPage.
			return view as Page ?? new NativeContentPage(view);
		}

		/// <summary>
		/// WARNING : THIS RETURNS THE PAGE THAT NEEDS TO BE WRAPPED IN A NAVIGATION PAGE IF YOU're PUSHING IT
		/// </summary>
		public Page GetCurrentPage()
		{
			
				// Returns null when there is no current navigation page, because GetPages then
				// yields an empty sequence.
				return GetPages(GetCurrentNavigationPage()).LastOrDefault();
			
		}

		/// <summary>
		/// WARNING : THIS RETURNS THE NAVIGATION PAGE BUT WILL NEVER REACH THE CURRENT PAGE IF IT"S NOT WRAPPED BY A NAV PAGE
		/// </summary>
		public NavigationPage GetCurrentNavigationPage()
		{
			var currentPage = Microsoft.Maui.Controls.Application.Current.MainPage;
			// The topmost modal page, when present, takes priority over the main page.
			if (currentPage.Navigation?.ModalStack?.LastOrDefault() != null)
			{
				currentPage = currentPage.Navigation.ModalStack.LastOrDefault();
			}
			if (currentPage is not NavigationPage currentNavPage)
			{
				return null;
			}
			else
			{
				var page = GetPages(currentNavPage).LastOrDefault();
				// Tab hosts resolve to the selected tab, and a nested navigation page topped by a
				// flyout resolves to the flyout's detail.
				if (page is TabbedPage t)
				{
					page = t.CurrentPage;
				}
				if (page is NavigationPage n)
				{
					if (GetPages(n).LastOrDefault() is FlyoutPage f) page = f.Detail;
				}
				// Falls back to the outer navigation page when resolution does not end on a
				// NavigationPage.
				return page as NavigationPage ?? currentNavPage;
			}
		}



		private IEnumerable<Page> GetPages(NavigationPage page)
		{
			return page?.Navigation?.NavigationStack ?? Enumerable.Empty<Page>();
		}

	}
}
