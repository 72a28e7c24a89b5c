namespace JalneTia.Extensions;

public static class ApplicationStyleExtensions
{
    /// <summary>
    /// Merges the app's shared style dictionaries into the application's resources, so every page
    /// finds their keys (NormalLabel, PrimaryButton ...) as static resources.
    /// </summary>
    public static void SetGlobalStyle(this Microsoft.Maui.Controls.Application application)
    {
        var mergedDictionaries = application.Resources.MergedDictionaries;
        mergedDictionaries.Add(new PageStyles());
        mergedDictionaries.Add(new LabelStyles());
        mergedDictionaries.Add(new ButtonStyles());
        mergedDictionaries.Add(new ToolbarStyles());
        mergedDictionaries.Add(new MiscellaneousStyles());
    }
}
