/*
 * Wraps a failed property write made by a binding. It keeps a diagnostic text that can be read
 * through Data under the key "Details".
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JalneTia;

public class LegacyBindingException : Exception
{
    readonly string _detailedInfo;

    /// <summary>
    /// Builds a new one-entry dictionary on each read, so entries added to it are not kept.
    /// </summary>
    public override IDictionary Data
    {
        get
        {
            return new Dictionary<string, string>
            {
                { "Details", _detailedInfo }
            };
        }
    }

    public LegacyBindingException(string message, Exception innerException, string detailedInfo) : base(message, innerException)
    {
        _detailedInfo = detailedInfo;
    }
}
