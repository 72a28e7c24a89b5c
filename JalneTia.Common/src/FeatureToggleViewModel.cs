/*
 * Lists feature toggles and saves them as local overrides, or resets them to the account's values.
 * Features is built lazily from a snapshot of the helper's items, and its items are edited in
 * place. Save writes the whole list back.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace JalneTia;

public class FeatureToggleViewModel : ViewModel
{
    private ObservableCollection<FeatureToggleHelper.FeatureItem> _features;

    private bool _disableAPIFeatureToggle = FeatureToggleHelper.DisableAPIFeatureToggle;
    public bool DisableAPIFeatureToggle
    {
        get => _disableAPIFeatureToggle;
        set
        {
            SetProperty(ref _disableAPIFeatureToggle, value);
            // Writes through to the helper at once, unlike feature items, which wait for Save.
            FeatureToggleHelper.DisableAPIFeatureToggle = value;
        }
    }

    public ObservableCollection<FeatureToggleHelper.FeatureItem> Features =>
        _features ??= new ObservableCollection<FeatureToggleHelper.FeatureItem>(FeatureToggleHelper.GetFeatureItems());

    public FeatureToggleViewModel(IWorkspace workspace) : base(workspace)
    {}

    public void ResetToAccount()
    {
        FeatureToggleHelper.ResetLocalFeatureToggles();
        // After the overrides are cleared, fresh values are copied onto the existing objects,
        // matched by Feature, so the bound items update in place. Features that are not already in
        // the list are skipped.
        foreach (FeatureToggleHelper.FeatureItem feature in FeatureToggleHelper.GetFeatureItems())
        {
            FeatureToggleHelper.FeatureItem featureItem = Features.FirstOrDefault(f => f.Feature == feature.Feature);
            if (featureItem != null)
            {
                featureItem.IsEnabled = feature.IsEnabled;
            }
        }

        DisableAPIFeatureToggle = false;
        AppContext.Current.MainViewModel.UpdateTabBar();
    }

    public void Save()
    {
        FeatureToggleHelper.OverwriteLocalFeatureToggles(Features.ToList());
        AppContext.Current.MainViewModel.UpdateTabBar();
    }
}
