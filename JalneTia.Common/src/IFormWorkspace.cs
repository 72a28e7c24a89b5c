/*
 * Pushes and pops views; animation is on unless false is passed.
 */
namespace JalneTia;

public interface IFormWorkspace
{
    Task PushViewAsync(IView view, bool animated = true);
    Task PopViewAsync(bool animated = true);
}
