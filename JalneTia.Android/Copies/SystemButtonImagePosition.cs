/*
 * Places a system button's image on its left or right side.
 */
namespace JalneTia
{
    public enum SystemButtonImagePosition
    {
        Left,
        Right
    }
}
