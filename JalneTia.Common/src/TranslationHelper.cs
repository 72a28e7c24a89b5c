/*
 * Rewrites words in a text for a country key by plain substring replacement. Four keyed
 * dictionaries are built once in the static constructor.
 */
using JalneTia.Common;

namespace JalneTia;

public static class TranslationHelper
{
    private static Dictionary<int, Dictionary<string, string>> _dictionaries;

    static TranslationHelper()
    {
        _dictionaries = new Dictionary<int, Dictionary<string, string>>();
        InitializeDictionaries();
    }

    private static void InitializeDictionaries()
    {
        // New Zealand
        Dictionary<string, string> dictNZ = new()
        {
            { "Tax Number", "GST Number" },
            { "tax number", "GST number" }
        };
        _dictionaries.Add(80, dictNZ);

        // Australia
        Dictionary<string, string> dictAU = new()
        {
            { "Tax Number", "ABN" },
            { "tax number", "ABN" }
        };
        _dictionaries.Add(6, dictAU);

        // United Kingdom
        Dictionary<string, string> dictUK = new()
        {
            { "Tax Number", "VAT Number" },
            { "tax number", "VAT number" }
        };
        _dictionaries.Add(120, dictUK);

        // United States
        Dictionary<string, string> dictUS = new()
        {
            { "Labour", "Labor" },
            { "labour", "labor" },
            { "Colour", "Color" },
            { "colour", "color" },
            { "Tax Number", "Tax Number" },
            { "tax number", "tax number" },
            { "Cancelled", "Canceled" },
            { "cancelled", "canceled" },
            { "Cancelling", "Canceling" },
            { "cancelling", "canceling" },
            { "Centre", "Center" },
            { "centre", "center" },
            { "Customise", "Customize" },
            { "customise", "customize" }
        };
        _dictionaries.Add(121, dictUS);
    }

    /// <summary>
    /// An unknown key returns the value unchanged. For a known key, every entry whose text occurs
    /// is replaced everywhere, matching case exactly; that is why each word has a capitalised and a
    /// lower-case entry. Replacements build on one another, e.g. "Cancelling job" under key 121
    /// becomes "Canceling job". Under a known key a null value throws at Contains. Entries mapping
    /// a word to itself, such as "Tax Number" under 121, leave the text as is.
    /// </summary>
    public static string Translate(string value, int countryCode)
    {
        if (_dictionaries.TryGetValue(countryCode, out Dictionary<string, string> dictionary))
        {
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                if (value.Contains(pair.Key))
                {
                    value = value.Replace(pair.Key, pair.Value);
                }
            }
        }

        return value;
    }
}
