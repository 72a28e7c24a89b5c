/*
 * Validates a comma-separated list of e-mail addresses for count, per-address length and format,
 * collecting every failed rule into one multi-line message.
 */
using System.Text;

namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class MultipleEmailsAttribute : ValidationAttribute
{
    private readonly int _maxNumberOfEmails;
    private readonly int _maxEmailLength;
    public MultipleEmailsAttribute(int maxNumberOfEmails = 10, int maxEmailLength = 70)
    {
        _maxNumberOfEmails = maxNumberOfEmails;
        _maxEmailLength = maxEmailLength;
    }

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        // Non-string, null and blank values pass.
        if (value is not string stringValue || string.IsNullOrWhiteSpace(stringValue))
            return ValidationResult.Success;

        var emails = StringHelper.ParseCommaSeparatedString(stringValue);
        var message = new StringBuilder();
        // Each rule adds its own line, so several problems are reported together: with the
        // defaults, 12 addresses with one of 80 characters gives both the count message naming 10
        // and the length message naming 70.
        if (emails.Length > _maxNumberOfEmails)
        {
            message.AppendLine(String.Format(AppStrings.InvalidEmailAddressesCount, _maxNumberOfEmails));
        }
        if (emails.Any(e => e.Length > _maxEmailLength))
        {
            message.AppendLine(String.Format(AppStrings.InvalidEmailAddressesLength, _maxEmailLength));
        }
        if (emails.Any(e => !EmailAddressValidator.Validate(e)))
        {
            message.AppendLine(AppStrings.InvalidEmailAddressesFormat);
        }

        // An empty builder means no rule failed.
        if (string.IsNullOrWhiteSpace(message.ToString()))
            return ValidationResult.Success;

        return new ValidationResult
        {
            MemberNames = validationContext.DataMemberNames,
            ErrorMessage = message.ToString()
        };
    }
}
