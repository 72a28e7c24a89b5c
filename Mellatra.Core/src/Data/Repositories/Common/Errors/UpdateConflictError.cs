/*
 * Reports an update that hit a conflict, with a settable message.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors;

public class UpdateConflictError : IError
{
    public string ErrorMessage { get; set; }
}
