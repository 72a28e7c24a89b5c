/*
 * Names the id of a record to delete, typed by TId.
 */
namespace Mellatra.Core.Data.Repositories.Common.Request;

public class DeleteRequest<TId>
{
    public TId Id { get; set; }
}
