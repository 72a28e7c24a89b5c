/*
 * Language code constants: a default English code, US English and French.
 */
namespace Mellatra.Core.Domain.Languages;

public class CommonLanguages
{
    public const string EnglishDefault = "en";
    public const string EnglishUnitedStates = "en-us";
    public const string French = "fr";
}
