/*
 * Network message listing precondition errors. A null array becomes empty, though individual
 * entries may still be null.
 */
using Mellatra.Core.Infrastructure.Network.Models.Errors;

namespace Mellatra.Core.Application.Messaging.Models.Network;

public class PreconditionFailedNetworkMessage : BaseMessage
{
    public PreconditionFailedNetworkError?[] Errors { get; }
    
    public PreconditionFailedNetworkMessage(PreconditionFailedNetworkError?[] errors)
    {
        Errors = errors ?? [];
    }
}
