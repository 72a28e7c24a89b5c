/*
 * Exception carrying a message and an optional inner exception, which defaults to null.
 */
using System;

namespace Mellatra.Core.Infrastructure.AppAttestation.Exceptions;

public class AppAttestationException : Exception
{
    public AppAttestationException(string message, Exception exception = null) : base(message, exception)
    {
    }
}
