/*
 * A NetworkServiceException subtype, so any handler catching the base type also catches it; an
 * inner exception is optional.
 */
using System;

namespace JalneTia.Common.Infrastructure.Network.Exceptions
{
    public class MonitorNetworkServiceException : NetworkServiceException
    {
        public MonitorNetworkServiceException(string message)
            : base(message) { }

        public MonitorNetworkServiceException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
