/*
 * Contract for repository errors, which expose only a readable message.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors;

public interface IError
{
    string ErrorMessage { get; }
}
