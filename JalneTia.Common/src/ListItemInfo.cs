using System;

namespace JalneTia
{
    public class ListItemInfo
    {
        public string ViewType { get; set; }
        public ImageSource LeftAccessory { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string DetailText { get; set; }
        public string RightAccessoryType { get; set; }

        public Action ClickAction { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Used for toggling whether the Item can be displayed. This
        /// allows our restriction code to decide whether to display it.
        /// By default, we assume it is visible.
        /// </summary>
        public Func<bool> CanView { get; set; } = () => true;

        /// <summary>
        /// A null value sorts after all indexed items within a section.
        /// </summary>
        public int? SortIndex { get; set; }

        public ListItemInfo()
        {
        }
    }
}
