/*
 * Carries the identity string that error reports are tagged with as their user.
 */
namespace Mellatra.Core.Infrastructure.Exceptions.Models
{
    public class ExceptionClientUserInfo
    {
        public string UserIdentity { get; set; }
    }
}
