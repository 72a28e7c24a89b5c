/*
 * Holds an inserted record, possibly null, and its errors; a null error list becomes an empty
 * array, so Errors is never null after construction.
 */
using Mellatra.Core.Data.Repositories.Common.Errors;
using System;
using System.Collections.Generic;

namespace Mellatra.Core.Data.Repositories.Common.Response;

public class InsertResponse<TData> where TData : class
{
    public IEnumerable<IError> Errors { get; }
    public TData? Data { get; }

    public InsertResponse(TData? data = null, IEnumerable<IError>? errors = null)
    {
        Data = data;
        Errors = errors ?? Array.Empty<IError>();
    }
}
