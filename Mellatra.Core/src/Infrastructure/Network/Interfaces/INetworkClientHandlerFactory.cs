/*
 * Builds the platform's native HTTP message handler with a timeout and an optional performance
 * tracking callback.
 */
using System;
using System.Net.Http;

using Mellatra.Core.Infrastructure.Network.Models.Enumerations;

namespace Mellatra.Core.Infrastructure.Network.Interfaces;

public interface INetworkClientHandlerFactory
{
    HttpMessageHandler GetNativeHttpMessageHandler(TimeSpan timeout, Action<Models.NetworkPerformanceTracker> performanceTracker = null);
}
