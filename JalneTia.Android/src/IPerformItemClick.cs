namespace JalneTia
{
    /// <summary>
    /// Used to enable UnitTesting specific scenarios.
    /// </summary>
    public interface IPerformItemClick
    {
        /// <summary>
        /// Lets tests raise an item click directly instead of through a touch event.
        /// </summary>
        void PerformItemClick();
    }
}
