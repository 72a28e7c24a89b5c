/*
 * Holds a delete's errors as given, so Errors stays null when none are passed.
 */
using Mellatra.Core.Data.Repositories.Common.Errors;
using System.Collections.Generic;

namespace Mellatra.Core.Data.Repositories.Common.Response;

public class DeleteResponse
{
    public IEnumerable<IError>? Errors { get; }

    public DeleteResponse(IEnumerable<IError>? errors = null)
    {
        Errors = errors;
    }
}
