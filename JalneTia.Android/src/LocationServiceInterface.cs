namespace JalneTia
{
    /// <summary>
    /// Location service interface.
    /// </summary>
    public interface LocationServiceInterface
    {
        /// <summary>
        /// Starts the background location tracking.
        /// </summary>
        void StartLocationTracking();

        ///<summary>
        ///Stops the background location tracking.
        ///</summary>
        void StopLocationTracking();
    }
}
