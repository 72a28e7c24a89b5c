namespace EasyCoachMark
{
    /// <summary>
    /// ECCoachMarkView type that this library natively supports
    /// </summary>
    public enum CoachMarkType
    {
        /// <summary>
        /// Tooltip
        /// </summary>
        Tooltip,

        /// <summary>
        /// Left Pointing Arrow
        /// </summary>
        LeftPointingArrow,

        /// <summary>
        /// Right Pointing Arrow
        /// </summary>
        RightPointingArrow,

        /// <summary>
        /// Hightlight
        /// </summary>
        Hightlight
        ,
        /// <summary>
        /// Snack tip.
        /// </summary>
        Snacktip
    }
}
