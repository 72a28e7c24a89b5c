namespace JalneTia
{
    public interface IMasterDetailWorkspaceContainer
    {
        /// <summary>
        /// The workspace holding the list side of the pair.
        /// </summary>
        IWorkspace MasterWorkspace { get; }

        /// <summary>
        /// The workspace holding the detail side of the pair.
        /// </summary>
        IWorkspace DetailWorkspace { get; }
    }
}
