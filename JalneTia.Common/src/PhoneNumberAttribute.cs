/*
 * Validates phone numbers with the libphonenumber port and reports a specific reason when a number
 * is not valid; null and empty values pass.
 */
using PhoneNumbers;

namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class PhoneNumberAttribute : ValidationAttribute
{
    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if (value != null && !string.IsNullOrEmpty(value.ToString()))
        {
            string phoneNumber = value?.ToString()?.Trim();

            PhoneNumberUtil phoneNumberUtility = PhoneNumberHelper.Instance;
            PhoneNumber phoneNumberEntityModel = null;

            try
            {
                // No default region is given, so the library accepts only numbers in international
                // form with a leading +; any parse exception gives the generic invalid-number
                // message.
                phoneNumberEntityModel = phoneNumberUtility.Parse(phoneNumber, null);
            }
            catch
            {
                return new ValidationResult(AppStrings.InvalidPhoneNumber, validationContext.DataMemberNames);
            }

            if (!phoneNumberUtility.IsValidNumber(phoneNumberEntityModel))
            {
                // A number can parse yet fail validation; the possibility check then gives the
                // reason, and reasons other than a bad country code, too long or too short fall
                // back to the generic message.
                var errorReason = phoneNumberUtility.IsPossibleNumberWithReason(phoneNumberEntityModel);
                var errorString = errorReason switch
                {
                    PhoneNumberUtil.ValidationResult.INVALID_COUNTRY_CODE => AppStrings.InvalidPhoneCountryCode,
                    PhoneNumberUtil.ValidationResult.TOO_LONG => AppStrings.PhoneNumberTooLong,
                    PhoneNumberUtil.ValidationResult.TOO_SHORT => AppStrings.PhoneNumberTooShort,
                    _ => AppStrings.InvalidPhoneNumber,
                };
                return new ValidationResult(errorString, validationContext.DataMemberNames);
            }
        }

        return ValidationResult.Success;
    }
}
