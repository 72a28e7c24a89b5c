/*
 * SelectAddressAsync builds the locations from the job's customer, marks the one matching the
 * job's current location, pushes the view and awaits a task that Complete resolves. A tap, backing
 * out, or an address found through the search screen each reach Complete, which pops the view and
 * sets the result.
 */
using System.Windows.Input;

namespace JalneTia
{
    /// <summary>
    /// Lets the user pick where a job takes place: the customer's physical address, one of the
    /// customer's sites, or an address searched for or typed in.
    /// </summary>
    public class SelectJobAddressViewModel : ViewModel
    {
        private TaskCompletionSource<JobLocation> _result;

        public List<ItemSelection<JobLocation>> ItemSelections { get; private set; } = new List<ItemSelection<JobLocation>>();

        public bool ShowEmptyState => !ItemSelections.Any();

        public bool AllowBack { get; set; } = true;

        public string Caption { get; set; } = AppStrings.JobAddressTitle;

        public string HelpLink => SupportHelper.PageLinks.JobList;

        public ICommand ShowAddressOptionsCommand { get; }

        public SelectJobAddressViewModel(IWorkspace workspace) : base(workspace)
        {
            ShowAddressOptionsCommand = new Command(ShowAddressOptions);
        }

        /// <summary>
        /// Presents the choices for the job and returns the chosen location, or null when backed
        /// out of.
        /// </summary>
        public async Task<JobLocation> SelectAddressAsync(JobEntity job)
        {
            var locations = new List<JobLocation>();
            var customer = job.Customer;
            // A customer without a physical address still lists its sites; no customer at all
            // gives an empty list and the empty state.
            if (customer?.PhysicalGeoAddress != null)
                locations.Add(new JobLocation(customer.PhysicalGeoAddress, customer.CustomerName, true));
            if (customer != null)
                locations.AddRange(customer.ActiveCustomerLocations.Select(cl => new JobLocation(cl)));

            // A site is marked when it is the job's site. The physical address is marked only when
            // the job has no site and the address's formatted text equals the job's SiteAddress.
            ItemSelections = locations.Select(l => new ItemSelection<JobLocation>(l,
                l.CustomerLocation != null ? l.CustomerLocation == job.CustomerLocation : job.CustomerLocation == null && l.FormattedAddress == job.SiteAddress)).ToList();
            RaisePropertyChanged(nameof(ItemSelections));
            RaisePropertyChanged(nameof(ShowEmptyState));

            _result = new TaskCompletionSource<JobLocation>();
            PushViewOnToWorkspace(TransitionAnimation.Slide);
            return await _result.Task;
        }

        public void OnItemTapped(ItemSelection<JobLocation> selection)
        {
            Complete(selection.Item);
        }

        public void DismissView()
        {
            Complete(null);
        }

        private void ShowAddressOptions()
        {
            var items = new ActionSheetItems(Workspace);
            // A cancelled search returns null and leaves this picker open.
            items.Add(AppStrings.JobAddressAddButton, async () =>
            {
                var address = await new SearchForAddressViewModel(Workspace).SearchAsync();
                if (address != null)
                    Complete(new JobLocation(address, address.ShortAddress));
            }, ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        private void Complete(JobLocation location)
        {
            PopViewFromWorkspace(TransitionAnimation.Slide);
            // TrySetResult ignores any completion after the first, so only the first choice is
            // returned.
            _result?.TrySetResult(location);
        }
    }
}
