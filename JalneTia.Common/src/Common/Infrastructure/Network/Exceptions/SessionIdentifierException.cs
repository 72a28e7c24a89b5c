/*
 * Exception whose Data holds the session and login identifiers passed through Obscure, stored as
 * empty strings when that yields null.
 */
namespace JalneTia.Common.Infrastructure.Network.Exceptions;

public class SessionIdentifierException : Exception
{
    public SessionIdentifierException(string message, string sessionId = null, string loginId = null)
        : base(message)
    {
        Data.Add("SessionId", sessionId.Obscure() ?? "");
        Data.Add("LoginId", loginId.Obscure() ?? "");
    }
}
