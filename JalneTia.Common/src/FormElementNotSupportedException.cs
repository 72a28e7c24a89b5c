/*
 * Exception type carrying only a message, raised for unsupported form elements.
 */
using System;

namespace JalneTia
{
    public class FormElementNotSupportedException : Exception
    {
        public FormElementNotSupportedException(string message) :base(message)
        { }
    }
}
