namespace JalneTia
{
    /// <summary>
    /// List item accessory type.
    /// </summary>
    public enum ListItemAccessoryType
    {
        /// <summary>
        /// Gone.
        /// </summary>
        Gone = 0,

        /// <summary>
        /// Invisible.
        /// </summary>
        Invisible = 1,

        /// <summary>
        /// Arrow.
        /// </summary>
        Arrow = 2,

        /// <summary>
        /// Tick.
        /// </summary>
        Tick = 3,
    }
}
