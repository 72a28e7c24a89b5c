/*
 * Holds a login id associated with an exception.
 */
namespace Mellatra.Core.Application.Exceptions.Models;

public class ExceptionUserInfo
{
    public string LoginId { get; set; }
}
