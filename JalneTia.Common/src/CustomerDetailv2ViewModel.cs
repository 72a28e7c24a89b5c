/*
 * Derives from CustomerDetailViewModel and only passes its constructor arguments through, adding
 * no behaviour.
 */
namespace JalneTia
{
    public class CustomerDetailv2ViewModel : CustomerDetailViewModel
    {
        public CustomerDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<CustomerEntity> list)
            : base(workspace, list)
        {
        }
    }
}
