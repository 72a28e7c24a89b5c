namespace EasyCoachMark
{
    /// <summary>
    /// Specify whether to display the tool tip above user highlighted view or on top. 
    /// </summary>
    /// <remarks>You can expect to see effect in ToolTipCoachMarks only.</remarks>
    public enum ToolTipPosition
    {
        /// <summary>
        /// Display the tool tip above user highlighted view
        /// </summary>
        Above,

        /// <summary>
        /// Display the tool tip below user highlighted view
        /// </summary>
        Below,

        /// <summary>
        /// Display the tool tip depending on the available space in the window
        /// </summary>
        Auto
    }
}
