/*
 * Accepts UserAction entries and returns the log as a string.
 */
namespace JalneTia
{
    public interface IUserActionLog
    {
        void LogAction(UserAction action);

        string PrintLog();
    }
}
