/*
 * Anything holding a single workspace exposes it through this get-only property.
 */
namespace JalneTia
{
    public interface IWorkspaceContainer
    {
        IWorkspace Workspace { get; }
    }
}
