using Mellatra.Core.Infrastructure.PhoneNumbers.Interfaces;
using PhoneNumbers;

namespace JalneTia.Common.Infrastructure.PhoneNumbers;

/// <summary>
/// Formats phone numbers with libphonenumber, in E.164 as PhoneNumberHelper does.
/// </summary>
public class PhoneNumberUtilities : IPhoneNumberUtilities
{
    private readonly PhoneNumberUtil _phoneNumberUtil;

    public PhoneNumberUtilities(PhoneNumberUtil phoneNumberUtil)
    {
        _phoneNumberUtil = phoneNumberUtil;
    }

    /// <summary>
    /// A number without an international prefix is read as a number of the given country; false
    /// when it cannot be read or is not a valid number.
    /// </summary>
    public bool TryGetFormattedPhoneNumber(string phoneNumber, string countryCode, out string formattedPhoneNumber)
    {
        formattedPhoneNumber = null;
        try
        {
            var number = _phoneNumberUtil.Parse(phoneNumber, countryCode?.ToUpperInvariant());
            if (!_phoneNumberUtil.IsValidNumber(number))
            {
                return false;
            }

            formattedPhoneNumber = _phoneNumberUtil.Format(number, PhoneNumberFormat.E164);
            return true;
        }
        catch (NumberParseException)
        {
            return false;
        }
    }
}
