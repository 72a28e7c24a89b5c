/*
 * Normalises phone numbers typed by users into international form with the PhoneNumbers library,
 * sharing one lazily created PhoneNumberUtil. FormatPhoneNumber serves live input and returns the
 * digits kept plus an E.164 or prefixed number, rewriting leading zeros by hand when the library
 * cannot validate the number. ValidatePhoneNumberIncludingCountryCodeMatch checks a stored number
 * against the company's country from startup data: it cleans the number, validates it, then
 * requires the country code to match.
 */
using System;
using System.Text.RegularExpressions;
using Mellatra.Core.Infrastructure;
using PhoneNumbers;
using JalneTia.Common.Models;

namespace JalneTia;

public class PhoneNumberHelper : ObservableObject
{
    private static PhoneNumberUtil _instance;
    public static PhoneNumberUtil Instance => _instance ?? Initialize();

    public static PhoneNumberUtil Initialize()
    {
        _instance = PhoneNumberUtil.GetInstance();
        return _instance;
    }
        
    public static (string, string) FormatPhoneNumber(string rawText, Country originCountry)
    {
        var numbersRegex = new Regex("[^\\d]");

        const char internationalNumberCharacter = '+'; // This is for Android keyboard presenting a plus in the Keypad instead of the international prefix in the number selector
        // A leading '+' keeps international form: every non-digit after it is dropped, so "+61
        // (412)" becomes "+61412". The second item is that string if the library validates it,
        // otherwise null.
        if (rawText.Length > 0 && rawText[0] == internationalNumberCharacter)
        {
            var cleanNumber = numbersRegex.Replace(rawText.Substring(1), "");
            rawText = $"{internationalNumberCharacter}{cleanNumber}";
            return (rawText, FormatPhoneNumber(rawText));
        }

        var cleanPhoneNumber = numbersRegex.Replace(rawText, "") ?? "";
        return (cleanPhoneNumber, GetPhoneNumberWithInternationalCode(cleanPhoneNumber, originCountry));
    }

    private static string FormatPhoneNumber(string phoneNumber)
    {
        var result = ValidatePhoneNumber(phoneNumber);
        return result.isValidNumber ? phoneNumber : (null);
    }

    /// <summary>
    /// Tries a library parse with the country's code as region and returns E.164 on success. A
    /// failed or invalid parse falls through to the manual prefix rewrite, so the result may be a
    /// number the library rejected.
    /// </summary>
    private static string GetPhoneNumberWithInternationalCode(string cleanPhoneNumber, Country originCountry)
    {
        try
        {
            var (isValidNumber, formattedNumber) = TryGetFormattedPhoneNumber(cleanPhoneNumber, originCountry.Code);

            if (isValidNumber)
            {
                return formattedNumber;
            }
        }
        catch
        {
            // Ignored
        }


        return ConvertToInternationalPhoneNumber(cleanPhoneNumber, originCountry.PhoneCode);
    }

    /// <summary>
    /// Any parse exception becomes (false, null). Without a region, the number must carry its own
    /// '+' country code to parse.
    /// </summary>
    private static (bool isValidNumber, PhoneNumber phoneNumber) ValidatePhoneNumber(string phoneNumber, string countryCode = null)
    {
        bool isValidNumber;
        PhoneNumber phoneNumberWithInternationalCode;
        try
        {
            phoneNumberWithInternationalCode = Instance.Parse(phoneNumber, countryCode);
            isValidNumber = Instance.IsValidNumber(phoneNumberWithInternationalCode);
        }
        catch
        {
            phoneNumberWithInternationalCode = null;
            isValidNumber = false;
        }

        return (isValidNumber, phoneNumberWithInternationalCode);
    }

    private static (bool isValidNumber, string formattedNumber) TryGetFormattedPhoneNumber(string phoneNumber, string countryCode)
    {
        var (isValidNumber, phoneNumberWithInternationalCode) = ValidatePhoneNumber(phoneNumber, countryCode);
        if (isValidNumber)
        {
            var formattedPhoneNumber = Instance.Format(phoneNumberWithInternationalCode, PhoneNumberFormat.E164);
            return (true, formattedPhoneNumber);
        }

        return (false, null);
    }

    /// <summary>
    /// Examples with phone code 61: "0044123" becomes "+44123", and both "0412" and "412" become
    /// "+61412". A lone "00" is too short for the first rule and becomes "+610"; an empty input
    /// stays empty.
    /// </summary>
    private static string ConvertToInternationalPhoneNumber(string phoneNumber, string phoneCode)
    {
        if (phoneNumber.Length > 0)
        {
            if (phoneNumber.Length > 2 && phoneNumber[0] == '0' && phoneNumber[1] == '0')
            {
                return $"+{phoneNumber.Substring(2)}";
            }

            if (phoneNumber.Length > 1 && phoneNumber[0] == '0')
            {
                return $"+{phoneCode}{phoneNumber.Substring(1)}";
            }

            return $"+{phoneCode}{phoneNumber}";
        }


        return string.Empty;
    }

    public static (bool isValid, string formattedNumber) ValidatePhoneNumberIncludingCountryCodeMatch(string rawMobileNumber)
    {
        // Every failure returns false with the input unchanged, and success returns the cleaned
        // '+' number. A valid number from another country, such as +44 for a company on 61, still
        // fails the final match.
        var companyCountryInformation = AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.Country;
        
        if (companyCountryInformation == null ||
            string.IsNullOrEmpty(companyCountryInformation.PhoneCode))
        {
            return (false, rawMobileNumber);
        }
        
        var phoneNumber = FormatExistingPhoneNumber(rawMobileNumber, companyCountryInformation);
        if (string.IsNullOrEmpty(phoneNumber))
        {
            return (false, rawMobileNumber);
        }
        
        var isValidPhoneNumber = DoesNumberMatchCountry(phoneNumber, companyCountryInformation.PhoneCode);
        if (!isValidPhoneNumber)
        {
            return (false, rawMobileNumber);
        }

        return (true, phoneNumber);
    }

    private static string FormatExistingPhoneNumber(string rawPhoneNumber, CountryInfo originCountry)
    {
        var cleanNumber = CleanUpPhoneNumber(rawPhoneNumber, originCountry.PhoneCode);

        // Cleanup removes only spaces, brackets and hyphens, so any other non-digit after the
        // leading character, such as a dot, rejects the number here.
        if (string.IsNullOrEmpty(cleanNumber) || new Regex("[^\\d]").Match(cleanNumber.Substring(1)).Success)
        {
            return string.Empty;
        }

        var isValidPhoneNumber = ValidatePhoneNumber(cleanNumber, originCountry.PhoneCode).isValidNumber;
        
        return isValidPhoneNumber ? cleanNumber : string.Empty;
    }

    /// <summary>
    /// The rules run in order, so "00" is handled before the dialing-code check. With code 61,
    /// "0061412", "61412", "0412" and "412" all become "+61412". A local number that starts with
    /// the dialing code's digits is treated as already carrying it.
    /// </summary>
    private static string CleanUpPhoneNumber(string rawPhoneNumber, string countryNumberCode)
    {
        if (string.IsNullOrWhiteSpace(rawPhoneNumber))
        {
            return string.Empty;
        }
        
        // Clean characters
        rawPhoneNumber = rawPhoneNumber.Replace(" ", string.Empty);
        rawPhoneNumber = rawPhoneNumber.Replace("(", string.Empty);
        rawPhoneNumber = rawPhoneNumber.Replace(")", string.Empty);
        rawPhoneNumber = rawPhoneNumber.Replace("-", string.Empty);

        // If the user starts with 00, remove it and replace it with a plus
        if (rawPhoneNumber.StartsWith("00"))
        {
            return "+" + rawPhoneNumber.Substring(2, rawPhoneNumber.Length - 2);
        }

        // If we already start with a plus, then we're done
        if (rawPhoneNumber.StartsWith("+"))
        {
            return rawPhoneNumber;
        }

        // If the user passes in the country code at the start of the address without a plus, we just prepend a plus
        if (rawPhoneNumber.StartsWith(countryNumberCode))
        {
            return "+" + rawPhoneNumber;
        }

        // If the user passes in a local-format phone number (starting with a 0), we remove it
        if (rawPhoneNumber.StartsWith("0"))
        {
            return "+" + countryNumberCode + rawPhoneNumber.Substring(1, rawPhoneNumber.Length - 1);
        }

        // If the user started with nothing else, we finally just prepend plus and country code
        return "+" + countryNumberCode + rawPhoneNumber;
    }

    /// <summary>
    /// The number always starts with '+' here, so it parses with no region. A non-numeric
    /// configured code throws from Convert.ToInt32, and a parse failure is not caught.
    /// </summary>
    private static bool DoesNumberMatchCountry(string internalPhoneNumber, string countryPhoneCode)
    {
        var phoneNumberCountryCode = Instance.Parse(internalPhoneNumber, null)?.CountryCode;
        return phoneNumberCountryCode == Convert.ToInt32(countryPhoneCode);
    }
}
