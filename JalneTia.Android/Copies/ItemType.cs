/*
 * Classifies list rows as headers, section headers, empty items, footers or ordinary items.
 */
namespace JalneTia
{
    public enum ItemType
    {
        Header,
        SectionHeader,
        EmptyItem,
        Footer,
        ListItem
    }
}
