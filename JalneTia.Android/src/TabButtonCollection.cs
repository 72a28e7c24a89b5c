/*
 * Presents a RadioGroup's children as tab buttons without copying them, reading the live group on
 * each call.
 */
using System.Collections;
using System.Collections.Generic;
using Android.Widget;

namespace JalneTia;

public class TabButtonCollection : IEnumerable<TabBarButton>
{
    private readonly RadioGroup _radioGroup;

    public int Count => _radioGroup.ChildCount;

    public TabButtonCollection(RadioGroup radioGroup)
    {
        _radioGroup = radioGroup;
    }

    /// <summary>
    /// Casts without checking, so a child that isn't a TabBarButton throws; Count likewise counts
    /// every child.
    /// </summary>
    public TabBarButton this[int index] => (TabBarButton)_radioGroup.GetChildAt(index);

    public IEnumerator<TabBarButton> GetEnumerator()
    {
        return _radioGroup.GetChildViewsOfType<TabBarButton>().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _radioGroup.GetChildViewsOfType<TabBarButton>().GetEnumerator();
    }
}
