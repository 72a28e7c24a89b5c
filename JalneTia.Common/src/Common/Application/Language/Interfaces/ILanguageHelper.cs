/*
 * Checks a feature against a variable list of allowed language strings and returns a bool.
 */
namespace JalneTia.Common.Application.Language.Interfaces;

public interface ILanguageHelper
{
	bool FeatureAvailableForLanguages(params string[] allowedLanguages);
}
