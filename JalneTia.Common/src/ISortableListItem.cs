/*
 * Row for a sortable list: key, title, subtitle and detail with their visibility flags, plus a
 * settable sort order and edit mode.
 */
namespace JalneTia
{
    public interface ISortableListItem
    {
        string Key { get; }
        string Title { get; }
        string Subtitle { get; }
        string Detail { get; }
        bool TitleVisible { get; }
        bool SubtitleVisible { get; }
        bool DetailVisible { get; }
        int SortOrder { get; set; }
        bool EditMode { get; set; }
    }
}
