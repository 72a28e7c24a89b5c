using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Command = Microsoft.Maui.Controls.Command;

namespace JalneTia
{
    /// <summary>
    /// Lists the active or archived email templates held in the domain context; a tapped or new
    /// template opens in the email template detail.
    /// </summary>
    public class EmailTemplateListViewModel : ViewModel
    {
        private readonly IPageNavigationService _pageNavigationService;
        private EmailTemplateListTab _selectedTab;

        public EmailTemplateListViewModel(IPageNavigationService pageNavigationService)
        {
            _pageNavigationService = pageNavigationService;
            AddCommand = new Command(async () => await Edit(null));
            FillEmailTemplates();
        }

        public override bool IsDetailView => true;

        public FastObservableCollection<EmailTemplateEntity> EmailTemplates { get; } = new FastObservableCollection<EmailTemplateEntity>();

        public EmailTemplateListTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                if (SetProperty(ref _selectedTab, value))
                    FillEmailTemplates();
            }
        }

        public bool ShowNoArchivedItemsMessage => SelectedTab == EmailTemplateListTab.Archived && !EmailTemplates.Any();

        public ICommand AddCommand { get; }

        public void DismissView()
        {
            if (IsDetailView)
                _pageNavigationService.DismissModal(this, TransitionAnimation.Slide);
            else
                _pageNavigationService.NavigateBack(this, TransitionAnimation.Slide);
        }

        /// <summary>
        /// Opens the template with the given id, or a new one for null; the list refills once the
        /// detail closes.
        /// </summary>
        public async Task Edit(System.Guid? id)
        {
            var viewModel = AppContext.GetViewModel<EmailTemplateDetailViewModel>();
            viewModel.Load(id);
            viewModel.ViewDismissed += (sender, e) => FillEmailTemplates();
            await _pageNavigationService.ShowModalAsync(viewModel, TransitionAnimation.Slide);
        }

        private void FillEmailTemplates()
        {
            EmailTemplates.Fill(SelectedTab == EmailTemplateListTab.Active
                ? MellatraDomainContext.Default.ActiveEmailTemplates
                : MellatraDomainContext.Default.EmailTemplates.Where(t => t.IsArchived).OrderBy(t => t.Description));
            RaisePropertyChanged(nameof(ShowNoArchivedItemsMessage));
        }
    }
}
