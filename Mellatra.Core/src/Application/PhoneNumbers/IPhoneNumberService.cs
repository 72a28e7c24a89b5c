/*
 * Sanitizes phone numbers, then formats the sanitized form using country and phone codes.
 */
namespace Mellatra.Core.Application.PhoneNumbers;

public interface IPhoneNumberService
{
    string SanitizePhoneNumber(string phoneNumber);
    string FormatPhoneNumber(string sanitizedPhoneNumber, string countryCode, string countryPhoneCode);
}
