namespace JalneTia
{
    /// <summary>
    /// Modal dialog presentation style.
    /// </summary>
    public enum ModalDialogPresentationStyle
    {
        /// <summary>
        /// Centred.
        /// </summary>
        Centred,

        /// <summary>
        /// FullScreen.
        /// </summary>
        FullScreen
    }
}
