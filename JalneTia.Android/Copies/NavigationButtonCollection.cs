/*
 * Presents the children of a NavigationButtonGroup as NavigationBarButton items without copying
 * them. Count and the indexer read the group's children directly, and the indexer casts each child
 * to NavigationBarButton. Enumeration goes through
 * ViewExtensions.GetChildViewsOfType<NavigationBarButton>.
 */
using System.Collections;
using System.Collections.Generic;

namespace JalneTia
{
	public class NavigationButtonCollection : IEnumerable<NavigationBarButton>
	{
		private NavigationButtonGroup _navigationButtonGroup;

		public int Count => _navigationButtonGroup.ChildCount;

		public NavigationBarButton this[int index] => (NavigationBarButton)_navigationButtonGroup.GetChildAt(index);

		public NavigationButtonCollection(NavigationButtonGroup navigationButtonGroup)
		{
			_navigationButtonGroup = navigationButtonGroup;
		}

		public IEnumerator<NavigationBarButton> GetEnumerator()
		{
			return ViewExtensions.GetChildViewsOfType<NavigationBarButton>(_navigationButtonGroup).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ViewExtensions.GetChildViewsOfType<NavigationBarButton>(_navigationButtonGroup).GetEnumerator();
		}
	}
}
