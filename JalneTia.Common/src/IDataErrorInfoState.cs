/*
 * Accepts a sequence of validation error strings and exposes a HasErrors flag.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public interface IDataErrorInfoState
    {
        void SetDataErrors(IEnumerable<string> errors);

        bool HasErrors { get; }
    }
}
