/*
 * Checks e-mail address format with one case-insensitive regular expression; the attribute lets
 * null, non-string and empty values pass, and the static validator is also used by the
 * multiple-address check.
 */
using System.Text.RegularExpressions;

namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class EmailAddressAttribute : ValidationAttribute
{
    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if (value is string stringValue && !string.IsNullOrEmpty(stringValue))
        {
            return EmailAddressValidator.Validate(stringValue) ? ValidationResult.Success : new ValidationResult(AppStrings.InvalidEmailAddressMessage, validationContext.DataMemberNames);
        }
        return ValidationResult.Success;
    }
}

public static class EmailAddressValidator
{
    public static ValidationResult Validate(string emailAddress, ValidationContext context)
    {
        if (Validate(emailAddress))
            return ValidationResult.Success;

        return new ValidationResult(AppStrings.InvalidEmailAddressMessage, context.DataMemberNames);
    }

    public static bool Validate(string emailAddress)
    {
        const string EmailPattern = "^[a-z0-9.!#$%&'*+/=?^_`{|}~-]+@[A-Z0-9.-]+\\.[A-Z]{2,40}$";

        Regex regex = new Regex(EmailPattern, RegexOptions.IgnoreCase);
        return regex.IsMatch(emailAddress);
    }
}
