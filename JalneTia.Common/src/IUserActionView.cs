/*
 * Lets a view report its name and log its own action.
 */
namespace JalneTia
{
    public interface IUserActionView
    {
        string ViewName { get; }

        void LogAction();
    }
}
