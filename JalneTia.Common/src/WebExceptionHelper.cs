using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Network;

namespace JalneTia
{
    /// <summary>
    /// Tells the user about a failed request the way the client facade does: the same network
    /// messages, picked by the failure's reason.
    /// </summary>
    public static class WebExceptionHelper
    {
        public static void HandleWebException(MellatraWebException exception)
        {
            var messagingService = AppContext.GetService<IMessagingService>();
            switch (exception.Reason)
            {
                case WebExceptionReason.AuthenticationError:
                    messagingService.Send(new UnauthorizedNetworkMessage());
                    break;
                case WebExceptionReason.ServerError:
                    messagingService.Send(new ServerErrorNetworkMessage());
                    break;
                default:
                    messagingService.Send(new GenericErrorNetworkMessage());
                    break;
            }
        }
    }
}
