/*
 * Plain record of an exception's message, stack trace and time, with the login and company it
 * occurred under.
 */
using System;

namespace JalneTia
{
    public class UnhandledExceptionInfo
    {
        public Guid LoginId { get; set; }

        public Guid CompanyId { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public DateTime OccurredAt { get; set; }
    }
}
