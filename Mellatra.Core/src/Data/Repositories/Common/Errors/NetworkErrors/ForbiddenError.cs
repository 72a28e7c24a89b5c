/*
 * Reports missing permission to read company data, with a fixed message.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors.NetworkErrors;

public class ForbiddenError : IError
{
    public string ErrorMessage => "You don't have permission to read this company data - please confirm Mellatra is subscribed";
}
