/*
 * Handles a deep-link URL, given as a string, asynchronously.
 */
using System.Threading.Tasks;

namespace JalneTia
{
    public interface IDeepLinkHandler
    {     
        Task HandleDeepLink(string deepLinkUrl);
    }
}
