/*
 * Reports a delete that hit a conflict, with a settable message.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors;

public class DeleteConflictError : IError
{
    public string ErrorMessage { get; set; }
}
