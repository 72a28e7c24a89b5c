/*
 * Distinguishes still images from video media.
 */
namespace JalneTia
{
    public enum MediaType
    {
        Image,
        Video
    }
}
