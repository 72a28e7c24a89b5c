/*
 * Reports whether a password counts as common.
 */
namespace Mellatra.Core.Application.CommonPasswords.Interfaces;

public interface ICommonPasswordsService
{
    bool IsPasswordCommon(string password);
}
