/*
 * Formats a phone number for a country code using the bool try pattern.
 */
namespace Mellatra.Core.Infrastructure.PhoneNumbers.Interfaces;

public interface IPhoneNumberUtilities
{
    bool TryGetFormattedPhoneNumber(string phoneNumber, string countryCode, out string formattedPhoneNumber);
}
