namespace EasyCoachMark
{
    /// <summary>
    /// Text alignment. You can expect to see effect in ToolTipCoachMarks only.
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// Text is aligned to left. This is the default behaviuor.
        /// </summary>
        Left,

        /// <summary>
        /// Text is aligned to center.
        /// </summary>
        Center,

        /// <summary>
        /// Text is aligned to right.
        /// </summary>
        Right
    }
}
