namespace JalneTia
{
    /// <summary>
    /// Arrow icon direction.
    /// </summary>
    public enum ArrowIconDirection
    {
        /// <summary>
        /// Left.
        /// </summary>
        Left = 0,

        /// <summary>
        /// Right.
        /// </summary>
        Right = 1
    }
}
