using System.Windows.Input;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    /// <summary>
    /// Job settings: numbering of jobs and job service reports, custom field and category names,
    /// and what customers may do with reports online. Edits go straight to the shared
    /// SystemOptions and are saved or reverted as one.
    /// </summary>
    public class JobSettingsViewModel : ViewModel
    {
        private readonly IFeatureAccessService _featureAccessService;
        private SystemOptionEntity _systemOptions = AppContext.Current.SystemOptions;

        public JobSettingsViewModel()
        {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            CancelCommand = new Command(() => DismissView(false));
            SaveCommand = new Command(Save);
            JobCategoriesLinkCommand = new Command(() => SettingsHelper.NavigateToExternalSetting(AppStrings.JobSettingsCategoriesLinkText));
            JobStatusesLinkCommand = new Command(() => SettingsHelper.NavigateToExternalSetting(AppStrings.JobSettingsStatusesLinkText));
            LearnMoreCommand = new Command(async () => await Launcher.OpenAsync(SupportHelper.PageLinks.JobList));
            SystemOptions.PropertyChanged += OnSystemOptionsPropertyChanged;
        }

        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey => PageNavigationKey.NativeNavigationPanel;

        public SystemOptionEntity SystemOptions
        {
            get => _systemOptions;
            set => SetProperty(ref _systemOptions, value);
        }

        public bool ShowJobServiceReportSection => _featureAccessService.IsJobServiceReportsAvailable();

        public bool ShowCustomJobInfo => _featureAccessService.IsCustomJobValuesAvailable();

        /// <summary>
        /// Declining a report online is only possible where accepting it is.
        /// </summary>
        public bool EnableCustomerCanDeclineReport => SystemOptions.AllowCustomerToAcceptJobServiceReportOnline;

        public ICommand CancelCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand JobCategoriesLinkCommand { get; }
        public ICommand JobStatusesLinkCommand { get; }
        public ICommand LearnMoreCommand { get; }

        /// <summary>
        /// Every exit goes through here, which also drops the SystemOptions subscription; without
        /// saving, the shared SystemOptions get their old values back.
        /// </summary>
        public void DismissView(bool save = false)
        {
            SystemOptions.PropertyChanged -= OnSystemOptionsPropertyChanged;
            if (!save)
            {
                MellatraDomainContext.Default.RevertEntity(SystemOptions);
            }

            CloseView(TransitionAnimation.Slide);
        }

        private async void Save()
        {
            if (!Validator.Validate(SystemOptions))
            {
                return;
            }

            var saved = await MellatraDomainContext.Default.SubmitChanges(new[] { SystemOptions });

            if (!saved)
            {
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.JobSettingsTitle));
            }

            DismissView(saved);
        }

        private void OnSystemOptionsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SystemOptions.AllowCustomerToAcceptJobServiceReportOnline))
            {
                return;
            }

            RaisePropertyChanged(nameof(EnableCustomerCanDeclineReport));
            // Turning acceptance off also turns declining off.
            if (!SystemOptions.AllowCustomerToAcceptJobServiceReportOnline)
            {
                SystemOptions.AllowCustomerToDeclineJobServiceReportOnline = false;
            }
        }
    }
}
