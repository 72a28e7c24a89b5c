/*
 * Lets a caller trigger an item's click action from code.
 */
namespace JalneTia
{
    public interface IPerformItemClick
    {
        void PerformItemClick();
    }
}
