/*
 * Read-only wrapper over a navigation button group's child views. Count and the indexer read the
 * group's children directly and cast each child to NavigationBarButton, so an index holding
 * another view type throws. Enumeration yields only children of that type, so it can return fewer
 * items than Count.
 */
using System.Collections;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;


using JalneTia.Common;

namespace JalneTia
{
	public class NavigationButtonCollection : IEnumerable<NavigationBarButton>
	{
		NavigationButtonGroup _navigationButtonGroup;

		public int Count => _navigationButtonGroup.ChildCount;

		public NavigationBarButton this[int index] => (NavigationBarButton)_navigationButtonGroup.GetChildAt(index);

		public NavigationButtonCollection(NavigationButtonGroup navigationButtonGroup)
		{
			_navigationButtonGroup = navigationButtonGroup;
		}

		public IEnumerator<NavigationBarButton> GetEnumerator() => _navigationButtonGroup.GetChildViewsOfType<NavigationBarButton>().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => _navigationButtonGroup.GetChildViewsOfType<NavigationBarButton>().GetEnumerator();
	}
}
