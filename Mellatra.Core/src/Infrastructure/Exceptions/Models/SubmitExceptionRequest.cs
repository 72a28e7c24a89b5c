/*
 * Input for submitting one exception, with optional tags and string key-value custom data to
 * attach to its report.
 */
using System;
using System.Collections.Generic;

namespace Mellatra.Core.Infrastructure.Exceptions.Models
{
    public class SubmitExceptionRequest
    {
        public Exception Exception { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public Dictionary<string, string> CustomData { get; set; }
    }
}
