/*
 * Lets the API address, supported form schema version and feature toggles be edited. Values are
 * copied from ConfigurationHelper and FeatureToggleHelper when the view model is created. Save
 * writes them back, except DisableAPIFeatureToggle, which its setter applies immediately.
 */
namespace JalneTia
{

    public class EnvironmentEditorViewModel : ViewModel
    {
        public EnvironmentEditorViewModel()
        {

        }

        public string Environment
        {
            get
            {
                return _environment;
            }
            set
            {
                SetProperty(ref _environment, value, "Environment");
            }
        }

        public int? SupportedFormSchemaVersion
        {
            get
            {
                return _supportedFormSchemaVersion;
            }
            set
            {
                SetProperty(ref _supportedFormSchemaVersion, value, "SupportedFormSchemaVersion");
            }
        }

        public bool DisableAPIFeatureToggle
        {
            get
            {
                return _disableAPIFeatureToggle;
            }
            set
            {
                SetProperty(ref _disableAPIFeatureToggle, value, "DisableAPIFeatureToggle");
                // Written straight to FeatureToggleHelper, so this change takes effect without
                // Save.
                FeatureToggleHelper.DisableAPIFeatureToggle = value;
            }
        }

        public List<FeatureToggleHelper.FeatureItem> Features
        {
            // Loaded on first access and then kept, so the items edited through the view are the
            // same list that Save writes back.
            get { return _features ?? (_features = FeatureToggleHelper.GetFeatureItems()); }
        }

        public void Save()
		{
            ConfigurationHelper.ApiUrl = _environment;
            ConfigurationHelper.SupportedFormSchemaVersion = _supportedFormSchemaVersion;

            FeatureToggleHelper.OverwriteLocalFeatureToggles(Features);
        }

        /// <summary>
        /// Declared async void, so the alert is awaited here but callers cannot await this method.
        /// </summary>
        public async void ClearAllDeviceIds()
		{
            AppContext.Current.UserSettings.ClearDeviceId();
            await AlertAsync("All DeviceIds on this device have been removed");
        }

        public List<FeatureToggleHelper.FeatureItem> _features;
        private string _environment = ConfigurationHelper.ApiUrl;
        private int? _supportedFormSchemaVersion = ConfigurationHelper.SupportedFormSchemaVersion;
        private bool _disableAPIFeatureToggle = FeatureToggleHelper.DisableAPIFeatureToggle;
    }
}
