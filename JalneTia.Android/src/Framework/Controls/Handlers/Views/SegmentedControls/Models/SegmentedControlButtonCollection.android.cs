/*
 * Presents a segmented control's child views as a live list of buttons, reading count and items
 * straight from the control each time, so nothing is copied or cached.
 */
using System.Collections;
using System.Collections.Generic;

namespace JalneTia.Framework.Controls.Handlers.Views.SegmentedControls.Models
{
    public class SegmentedControlButtonCollection : IEnumerable<SegmentedControlButton>
    {
        private SegmentedControl _segmentedControl;

        public SegmentedControlButtonCollection(SegmentedControl segmentedControl)
        {
            _segmentedControl = segmentedControl;
        }

        public int Count => _segmentedControl.ChildCount;

        /// <summary>
        /// Indexing goes by raw child position, while enumeration yields only children of the
        /// button type.
        /// </summary>
        public SegmentedControlButton this[int index] => (SegmentedControlButton)_segmentedControl.GetChildAt(index);

        public IEnumerator<SegmentedControlButton> GetEnumerator() => _segmentedControl.GetChildViewsOfType<SegmentedControlButton>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _segmentedControl.GetChildViewsOfType<SegmentedControlButton>().GetEnumerator();
    }
}
