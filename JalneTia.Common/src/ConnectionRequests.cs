using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    /// <summary>
    /// Static helpers for the "Connection" controller: the colleague connections between companies
    /// and their invites.
    /// </summary>
    public class ConnectionRequests
    {
        public struct OperationNames
        {
            public const string GetConnections = "GetConnections";
            public const string RemoveConnection = "RemoveConnection";
            public const string AcceptInvite = "AcceptInvite";
        }

        /// <summary>
        /// The connections with the given status, with their staff members and connected companies.
        /// </summary>
        public static Task<ConnectionsListData> GetConnections(ConnectionStatus status)
        {
            return JalneTiaServiceClient.InvokeRequest<ConnectionsListData>(CreateRequest(OperationNames.GetConnections, new { Status = status }));
        }

        /// <summary>
        /// Disconnects; the bool is the server's answer, the reason is set when the request failed.
        /// </summary>
        public static Task<(bool, WebExceptionWithReasonText?)> RemoveConnection(Guid connectionId)
        {
            return JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<bool>(CreateRequest(OperationNames.RemoveConnection, new { ConnectionId = connectionId }));
        }

        /// <summary>
        /// Accepts the invite the code names; the result holds the connection, the inviter and any
        /// schedule items copied with it.
        /// </summary>
        public static Task<(ConnectionInviteConnectedResult, WebExceptionWithReasonText?)> AcceptInvite(string invitationCode)
        {
            return JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<ConnectionInviteConnectedResult>(CreateRequest(OperationNames.AcceptInvite, new { InvitationCode = invitationCode }));
        }

        private static NetworkRequest CreateRequest(string operationName, object parameters)
        {
            return new NetworkRequest
            {
                ControllerName = ApiControllers.Connection,
                OperationName = operationName,
                Parameters = parameters
            };
        }
    }
}
