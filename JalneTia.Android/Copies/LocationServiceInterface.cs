/*
 * Lets callers switch location tracking on and off.
 */
namespace JalneTia
{
    public interface LocationServiceInterface
    {
        void StartLocationTracking();
        void StopLocationTracking();
    }
}
