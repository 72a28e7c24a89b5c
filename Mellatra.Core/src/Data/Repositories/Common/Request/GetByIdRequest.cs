/*
 * Names the id of a single record to fetch, typed by TId.
 */
namespace Mellatra.Core.Data.Repositories.Common.Request;

public class GetByIdRequest<TId>
{
    public TId Id { get; set; }
}
