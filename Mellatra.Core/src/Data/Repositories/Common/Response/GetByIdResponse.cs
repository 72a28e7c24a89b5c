/*
 * Holds one fetched record and its errors; a null error list becomes an empty array, so Errors is
 * never null after construction.
 */
using Mellatra.Core.Data.Repositories.Common.Errors;
using System;
using System.Collections.Generic;

namespace Mellatra.Core.Data.Repositories.Common.Response;

public class GetByIdResponse<TData> where TData : class
{
    public IEnumerable<IError> Errors { get; }
    public TData Data { get; set; }

    public GetByIdResponse(TData? data = null, IEnumerable<IError>? errors = null)
    {
        Data = data;
        Errors = errors ?? Array.Empty<IError>();
    }
}
