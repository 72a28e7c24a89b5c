namespace JalneTia
{
    /// <summary>
    /// Searchable picker for a customer (used to attach a shared file to one).
    /// </summary>
    public class SearchForCustomerViewModel : SearchableSelectItemViewModel<CustomerEntity>
    {
        public SearchForCustomerViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
