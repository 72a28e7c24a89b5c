/*
 * Pairs the id of the record to update with its new data.
 */
namespace Mellatra.Core.Data.Repositories.Common.Request;

public class UpdateRequest<TId, TData>
{
    public TId Id { get; set; }
    public TData Data { get; set; }
}
