/*
 * Per-property validation errors with a HasErrors flag and an ErrorsChanged event. This interface
 * lives in the JalneTia namespace and shares its name with the System.ComponentModel one.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
    public interface INotifyDataErrorInfo
    {
        bool HasErrors { get; }

        IEnumerable<string> GetErrors(string propertyName);

        event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
    }
}
