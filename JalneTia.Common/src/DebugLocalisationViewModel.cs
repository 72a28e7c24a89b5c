/*
 * Backs a debug screen for picking the app language from the cultures that have their own string
 * resources, and for staging three language-related toggles. The toggle fields are copied from
 * LanguageHelper when the view model is created. They are written back only in ApplyChanges, and
 * Cancel just closes the view, so edits are discarded. The selected language is applied only when
 * the ignore-company-language toggle is on.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace JalneTia;

public class DebugLocalisationViewModel : ViewModel
{
    private FastObservableCollection<ItemSelection<CultureInfo>> _languages = new FastObservableCollection<ItemSelection<CultureInfo>>();
    public FastObservableCollection<ItemSelection<CultureInfo>> Languages => _languages;

    private bool _ignoreCompanyLanguageToggle = LanguageHelper.IgnoreCompanyLanguageToggle;
    public bool IgnoreCompanyLanguageToggle {
        get => _ignoreCompanyLanguageToggle;
        set => SetProperty(ref _ignoreCompanyLanguageToggle, value);
    }

    private bool _stringKeyToggle = LanguageHelper.StringKeyToggle;
    public bool StringKeyToggle {
        get => _stringKeyToggle;
        set => SetProperty(ref _stringKeyToggle, value);
    }

    private bool _showHiddenFeatureToggle = LanguageHelper.ShowHiddenFeatureToggle;
    public bool ShowHiddenFeatureToggle {
        get => _showHiddenFeatureToggle;
        set => SetProperty(ref _showHiddenFeatureToggle, value);
    }

    public string CurrentLanguage => LanguageHelper.CurrentLanguage;

    public DebugLocalisationViewModel(IWorkspace workspace) : base(workspace)
    {
        //Get available languages from resources
        IEnumerable<CultureInfo> availableLanguages = GetAvailableCultures();

        // Notifications are suspended while adding, so the UI gets a single refresh from
        // RaiseCollectionChanged instead of one event per culture.
        Languages.SuspendCollectionChangeNotification();
        foreach (var culture in availableLanguages)
        {
            // The culture equal to AppStrings.Culture starts selected. If none matches, no item is
            // selected.
            var item = new ItemSelection<CultureInfo>(culture, culture.Equals(AppStrings.Culture));
            Languages.Add(item);
        }
        Languages.ResumeCollectionChangeNotification();
        Languages.RaiseCollectionChanged();
    }

    /// <summary>
    /// With tryParents false, a culture is listed only if it has its own resource set and does not
    /// merely fall back to a parent culture.
    /// </summary>
    public static IEnumerable<CultureInfo> GetAvailableCultures()
    {
        List<CultureInfo> availableLanguages = new List<CultureInfo>();

        ResourceManager resourceManager = AppStrings.ResourceManager;

        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
        {
            // A culture whose lookup throws CultureNotFoundException is skipped, and the scan goes
            // on to the next one.
            try
            {
                //Ignore invariant language - globalization not supported for invariant language on android (Text capital)
                if (culture.Equals(CultureInfo.InvariantCulture))
                {
                    continue;
                }

                if (resourceManager.GetResourceSet(culture, createIfNotExists: true, tryParents: false) != null)
                {
                    availableLanguages.Add(culture);
                }
            }
            catch (CultureNotFoundException)
            {
                //do nothing
            }
        }

        return availableLanguages;
    }

    public void ApplyChanges()
    {
        LanguageHelper.StringKeyToggle = _stringKeyToggle;
        LanguageHelper.IgnoreCompanyLanguageToggle = _ignoreCompanyLanguageToggle;
        LanguageHelper.ShowHiddenFeatureToggle = _showHiddenFeatureToggle;
        
        // When the toggle is off, the selection in the list is ignored. When nothing is selected,
        // null is passed to SetLanguage.
        if (LanguageHelper.IgnoreCompanyLanguageToggle)
        {
           string languageToSet = Languages.FirstOrDefault(s => s.IsSelected)?.Item.Name;
            LanguageHelper.SetLanguage(languageToSet);
        }

        // The tab bar is refreshed after the helper values change, and before this view is popped.
        AppContext.Current.MainViewModel.UpdateTabBar();
        PopViewFromWorkspace();
    }

    public void Cancel()
    {
        PopViewFromWorkspace();
    }

    public void OnLanguageTapped(ItemSelection<CultureInfo> selectedLanguage)
    {
        // Single selection: only the tapped item, matched by Equals, stays selected, and every
        // other item is cleared.
        Languages.ForEach(itemSelection => itemSelection.IsSelected = itemSelection.Equals(selectedLanguage));
    }
}
