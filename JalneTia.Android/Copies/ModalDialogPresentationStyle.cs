/*
 * Selects whether a modal dialog appears centred or fills the screen.
 */
namespace JalneTia
{
    public enum ModalDialogPresentationStyle
    {
        Centred,
        FullScreen
    }
}
