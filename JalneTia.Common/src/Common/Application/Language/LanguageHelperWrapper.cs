/*
 * Passes the language-availability check to the static LanguageHelper so callers can depend on
 * ILanguageHelper.
 */
using JalneTia.Common.Application.Language.Interfaces;

namespace JalneTia.Common.Application.Language;

public class LanguageHelperWrapper : ILanguageHelper
{
    public bool FeatureAvailableForLanguages(params string[] allowedLanguages)
    {
        return LanguageHelper.FeatureAvailableForLanguages(allowedLanguages);
    }
}
