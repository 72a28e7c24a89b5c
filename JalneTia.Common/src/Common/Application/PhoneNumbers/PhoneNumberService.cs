/*
 * Cleans and formats phone numbers. Country-aware formatting is tried first through
 * IPhoneNumberUtilities, with plain string rules as a fallback that build a "+" international
 * number from a country phone code. FormatPhoneNumber's fallback only inspects leading '+' and '0'
 * characters, so it expects digits as produced by SanitizePhoneNumber.
 */
using System.Text.RegularExpressions;
using Mellatra.Core.Application.PhoneNumbers;
using Mellatra.Core.Infrastructure.PhoneNumbers.Interfaces;

namespace JalneTia.Common.Application.PhoneNumbers;

public class PhoneNumberService : IPhoneNumberService
{
    private readonly IPhoneNumberUtilities _phoneNumberUtilities;

    public PhoneNumberService(IPhoneNumberUtilities phoneNumberUtilities)
    {
        _phoneNumberUtilities = phoneNumberUtilities;
    }

    /// <summary>
    /// Keeps digits only, plus one leading '+'. For example, "+44 (0)20-7" becomes "+440207". A '+'
    /// anywhere but the first position is dropped, and null or empty input gives an empty string.
    /// </summary>
    public string SanitizePhoneNumber(string phoneNumber)
    {
        if (string.IsNullOrEmpty(phoneNumber))
            return string.Empty;

        var nonNumericRegex = new Regex(@"[^\d]");

        if (phoneNumber.StartsWith("+"))
        {
            var number = nonNumericRegex.Replace(phoneNumber[1..], "");
            return '+' + number;
        }

        return nonNumericRegex.Replace(phoneNumber, "");
    }

    public string FormatPhoneNumber(string sanitizedPhoneNumber, string countryCode, string countryPhoneCode)
    {
        if (string.IsNullOrEmpty(sanitizedPhoneNumber))
            return string.Empty;
        
       if(_phoneNumberUtilities.TryGetFormattedPhoneNumber(
           sanitizedPhoneNumber, 
           countryCode,
           out var phoneNumber))
       {
           return phoneNumber;
       }
       
       // When utility formatting fails, a number without '+' goes to the code-based fallback. One
       // already starting with '+' is returned as given.
       if (!sanitizedPhoneNumber.StartsWith("+"))
       {
           return GetPhoneNumberWithInternationalCode(
               sanitizedPhoneNumber, 
               countryCode, 
               countryPhoneCode);
       }

       return sanitizedPhoneNumber;
    }

    private string GetPhoneNumberWithInternationalCode(string cleanPhoneNumber, string originCountryCode, string originCountryPhoneCode)
    {
        if (!_phoneNumberUtilities.TryGetFormattedPhoneNumber(cleanPhoneNumber, originCountryCode, out var phoneNumber))
        {
            // This fallback runs only when the utilities cannot format the number for the origin
            // country.
            phoneNumber = ConvertToInternationalPhoneNumber(cleanPhoneNumber, originCountryPhoneCode);
        }

        return phoneNumber;
    }

    /// <summary>
    /// With phoneCode "44": "0044123" becomes "+44123", "07700" becomes "+447700" and "7700"
    /// becomes "+447700". The phone code is inserted after the '+' exactly as passed.
    /// </summary>
    private string ConvertToInternationalPhoneNumber(string phoneNumber, string phoneCode)
    {
        if (string.IsNullOrWhiteSpace(phoneNumber))
            return string.Empty;

        if (phoneNumber.StartsWith("00"))
        {
            return $"+{phoneNumber[2..]}";
        }

        if (phoneNumber.StartsWith("0"))
        {
            return $"+{phoneCode}{phoneNumber[1..]}";
        }

        return $"+{phoneCode}{phoneNumber}";
    }
}
