namespace JalneTia
{
    /// <summary>
    /// Media type.
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// Image type.
        /// </summary>
        Image = 0,

        /// <summary>
        /// Video type.
        /// </summary>
        Video
    }
}
