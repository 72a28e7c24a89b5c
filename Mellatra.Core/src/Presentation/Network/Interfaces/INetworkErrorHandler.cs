/*
 * Network error handling that can subscribe, unsubscribe and resubscribe.
 */
namespace Mellatra.Core.Presentation.Network.Interfaces;


public interface INetworkErrorHandler
{
    void Subscribe();

    void Unsubscribe();

    void Resubscribe();
}
