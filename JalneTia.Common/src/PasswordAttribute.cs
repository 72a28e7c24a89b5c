/*
 * Checks a non-empty password first with a strength calculator built with 8, then against a
 * common-password service, and returns only the first failure.
 */
using System.ComponentModel.DataAnnotations;
using Mellatra.Core.Application.CommonPasswords.Interfaces;

namespace JalneTia;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class PasswordAttribute : ValidationAttribute
{
    /// <summary>
    /// Resolved once, when the attribute instance is created.
    /// </summary>
    private readonly ICommonPasswordsService _commonPasswordsService = AppContext.GetService<ICommonPasswordsService>();

    /// <summary>
    /// A new calculator is built on every access.
    /// </summary>
    private PasswordStrengthProgressCalculator _passwordStrengthCalculator => new PasswordStrengthProgressCalculator(8);

    public override ValidationResult Validate(object value, ValidationContext validationContext)
    {
        if (string.IsNullOrEmpty(value?.ToString()))
        {
            return ValidationResult.Success;
        }

        if (_passwordStrengthCalculator.IsPasswordInvalid(value.ToString()))
        {
            // The message reports 8, the same value given to the calculator, as the required
            // length.
            return new ValidationResult(
                String.Format(AppStrings.LengthTooShortErrorMessage, validationContext.DisplayName, 8),
                validationContext.DataMemberNames);
        }
        if (_commonPasswordsService.IsPasswordCommon(value.ToString()!))
        {
            return new ValidationResult(
                string.Format(AppStrings.PasswordTooCommonError),
                validationContext.DataMemberNames);
        }

        return ValidationResult.Success;
    }
}
