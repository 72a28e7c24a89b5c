/*
 * Holds a collection of results and its errors, kept as given and possibly null; HasErrors is true
 * only for an error list that is both non-null and non-empty.
 */
using Mellatra.Core.Data.Repositories.Common.Errors;
using System.Collections.Generic;
using System.Linq;

namespace Mellatra.Core.Data.Repositories.Common.Response;

public class GetResponse<TData>
{
    public IEnumerable<IError>? Errors { get; }
    public IEnumerable<TData> DataCollections { get; set; }

    public bool HasErrors => Errors != null && Errors.Any();

    public GetResponse(IEnumerable<TData> dataCollections, IEnumerable<IError>? errors = null)
    {
        Errors = errors;
        DataCollections = dataCollections;
    }
}
