/*
 * Exposes a nullable selected index, a parent workspace and an array of workspaces.
 */
namespace JalneTia
{
    public interface ITabbedViewModel
    {
        int? CurrentSelectedIndex { get; }
        IWorkspace ParentWorkspace { get; }
        IWorkspace[] Workspaces { get; }
    }
}
