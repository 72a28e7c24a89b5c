/*
 * Defines the shape of legacy-store data sources. A non-generic base names the entity, and a
 * generic contract adds create, read, update and delete operations over one data type keyed by
 * Guid.
 */
using System;
using System.Threading.Tasks;

using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Infrastructure;

namespace Mellatra.Core.Data.Repositories.Common.Interfaces;

public interface ILegacyDataSource
{
    string EntityName { get; }
}

/// <summary>
/// Each operation takes a request type and returns its own response wrapper. The non-generic base
/// lets sources with different data types still share EntityName.
/// </summary>
public interface ILegacyDataSource<TData> : IDataSource, ILegacyDataSource where TData : class
{
    Task<GetResponse<TData>> GetAsync<TRequest>(TRequest request) where TRequest : GetRequest;

    Task<GetByIdResponse<TData>> GetByIdAsync(GetByIdRequest<Guid> request);

    Task<InsertResponse<TData>> InsertAsync(InsertRequest<TData> request);

    Task<UpdateResponse<TData>> UpdateAsync(UpdateRequest<Guid, TData> request);

    Task<DeleteResponse> DeleteAsync(DeleteRequest<Guid> request);
}
