namespace JalneTia
{
    /// <summary>
    /// A list view model that opens its items in a separate detail workspace (the tablet split
    /// screen).
    /// </summary>
    public interface IMasterDetailListViewModel
    {
        IWorkspace DetailWorkspace { get; }
    }
}
