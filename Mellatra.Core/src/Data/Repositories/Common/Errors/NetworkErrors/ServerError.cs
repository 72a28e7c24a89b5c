/*
 * Reports a failed data load with a fixed message to contact support.
 */
namespace Mellatra.Core.Data.Repositories.Common.Errors.NetworkErrors;

public class ServerError : IError
{
    public string ErrorMessage => "Data load failed please contact support";
}
