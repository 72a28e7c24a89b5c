/*
 * Validation attribute that checks the string form of a property value against an inclusive length
 * range. Null and empty values always pass.
 */
using System;

namespace JalneTia
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class LengthAttributte : ValidationAttribute
    {
        private int _maximum;
        private int _minimum;

        public LengthAttributte(int maximum) : base()
        {
            _minimum = 0;
            _maximum = maximum;
        }

        public LengthAttributte(int minimum, int maximum) : base()
        {
            _maximum = maximum;
            _minimum = minimum;
        }

        /// <summary>
        /// Length is measured on ToString, so a number counts its digits. With (2, 5), "a" fails as
        /// too short, "abcdef" fails as too long and "abc" passes. Each error names the display
        /// name and the bound that was broken.
        /// </summary>
        public override ValidationResult Validate(object value, ValidationContext validationContext)
        {
            if (value != null)
            {
                var stringValue = value.ToString();

                if (string.IsNullOrEmpty(stringValue))
                    return ValidationResult.Success;

                if (value.ToString().Length < _minimum)
                    return new ValidationResult(string.Format(AppStrings.LengthTooShortErrorMessage, validationContext.DisplayName, _minimum), validationContext.DataMemberNames);

                if (value.ToString().Length > _maximum)
                    return new ValidationResult(string.Format(AppStrings.LengthTooLongErrorMessage, validationContext.DisplayName, _maximum), validationContext.DataMemberNames);
            }

            return ValidationResult.Success;
        }
    }
}
