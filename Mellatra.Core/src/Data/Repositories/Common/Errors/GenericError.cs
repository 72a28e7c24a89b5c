/*
 * General-purpose error whose message is set by whoever creates it.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors;

public class GenericError : IError
{
    public string ErrorMessage { get; set; }
}
