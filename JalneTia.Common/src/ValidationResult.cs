/*
 * Carries an error message and the member names it applies to.
 */
namespace JalneTia;

public class ValidationResult
{
    /// <summary>
    /// Shared sentinel compared by reference: validators must return this exact instance, since a
    /// new empty result counts as an error.
    /// </summary>
    public static readonly ValidationResult Success = new ValidationResult();

    public string ErrorMessage { get; set; }
    public IEnumerable<string> MemberNames { get; set; }

    public ValidationResult()
    {

    }

    public ValidationResult(string errorMessage, IEnumerable<string> memberNames)
    {
        ErrorMessage = errorMessage;
        MemberNames = memberNames;
    }

    public ValidationResult(string errorMessage) : this(errorMessage, new string[0])
    {

    }
}
