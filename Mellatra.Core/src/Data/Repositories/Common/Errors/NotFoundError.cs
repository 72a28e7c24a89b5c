/*
 * Reports a missing item, with a message set by the creator.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors;

public class NotFoundError : IError
{
    public string ErrorMessage { get; set; }
}
