using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Collections;

namespace JalneTia;

/// <summary>
/// Provides a collection for accessing and enumerating the <see cref="OptionChipButton"/> items within
/// an <see cref="OptionChipsBar"/>.
/// </summary>
public class RadioChipButtonCollection : IEnumerable<OptionChipButton>
{
    OptionChipsBar _radioChipBar;
    /// <summary>
    /// Counts every child view, not only chips, so it can exceed the enumerated item count.
    /// </summary>
    public int Count => _radioChipBar.ChildCount;

    /// <summary>
    /// Indexes all children, so a child that is not an OptionChipButton yields null here, while
    /// enumeration skips it.
    /// </summary>
    public OptionChipButton this[int index] => _radioChipBar.GetChildAt(index) as OptionChipButton;

    public RadioChipButtonCollection(OptionChipsBar chipsBar) => _radioChipBar = chipsBar;

    public IEnumerator<OptionChipButton> GetEnumerator() => _radioChipBar.GetChildViewsOfType<OptionChipButton>().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => _radioChipBar.GetChildViewsOfType<OptionChipButton>().GetEnumerator();
}
