namespace JalneTia
{
    /// <summary>
    /// Item Type
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Header - uses the default grouping header
        /// </summary>
        Header = 0,
        /// <summary>
        /// Section Header - uses rows not built in grouping headers
        /// </summary>
        SectionHeader = 1,
        /// <summary>
        /// Empty Item - used as a place holder for a list
        /// </summary>
        EmptyItem = 2,
        /// <summary>
        /// Footer - uses the default grouping footer
        /// </summary>
        Footer = 3,
        /// <summary>
        /// List Item
        /// </summary>
        ListItem = 4
    }
}
