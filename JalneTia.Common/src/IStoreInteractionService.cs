namespace JalneTia
{
    /// <summary>
    /// The app store of the platform.
    /// </summary>
    public interface IStoreInteractionService
    {
        /// <summary>
        /// Asks the user to rate the app in the store.
        /// </summary>
        void ShowReviewPrompt();
    }
}
