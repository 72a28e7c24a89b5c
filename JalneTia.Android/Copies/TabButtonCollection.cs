/*
 * A read-only, live view over the tab buttons inside a radio group. Count and the indexer read the
 * group's children directly, so added or removed buttons show up immediately.
 */
using System.Collections;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;

namespace JalneTia
{
    public class TabButtonCollection : IEnumerable<TabBarButton>
    {
        private RadioGroup _radioGroup;

        public int Count => _radioGroup.ChildCount;

        /// <summary>
        /// Casts whatever child sits at the index, so a child that is not a TabBarButton throws
        /// InvalidCastException.
        /// </summary>
        public TabBarButton this[int index] => (TabBarButton)_radioGroup.GetChildAt(index);

        public TabButtonCollection(RadioGroup radioGroup)
        {
            _radioGroup = radioGroup;
        }

        public IEnumerator<TabBarButton> GetEnumerator()
        {
            return _radioGroup.GetChildViewsOfType<TabBarButton>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _radioGroup.GetChildViewsOfType<TabBarButton>().GetEnumerator();
        }
    }
}
