/*
 * Exception subclass with no data and only a parameterless constructor.
 */
using System;

namespace JalneTia
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException() { }
    }
}
