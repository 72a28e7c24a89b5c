/*
 * Base type for network service errors, extended by MonitorNetworkServiceException; it can be
 * built with or without an inner exception.
 */
using System;

namespace JalneTia.Common.Infrastructure.Network.Exceptions
{
    public class NetworkServiceException : Exception
    {
        public NetworkServiceException(string message)
            : base(message) { }

        public NetworkServiceException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
