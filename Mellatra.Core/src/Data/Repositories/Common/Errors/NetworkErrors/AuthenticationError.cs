/*
 * Asks the user to log in, using a fixed read-only message.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors.NetworkErrors;

public class AuthenticationError : IError
{
    public string ErrorMessage => "Please login on device to proceed";
}
