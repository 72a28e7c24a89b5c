/*
 * Reports invalid input: the names of the members at fault and a message, both fixed once at
 * construction.
 */
using System.Collections.Generic;

namespace Mellatra.Core.Data.Repositories.Common.Errors;

public class ValidationError : IError
{
    public IEnumerable<string> MemberNames { get; }

    public string ErrorMessage { get; }

    public ValidationError(IEnumerable<string> memberNames, string errorMessage)
    {
        MemberNames = memberNames;
        ErrorMessage = errorMessage;
    }
}
