/*
 * Wraps the data to insert as a single record.
 */
namespace Mellatra.Core.Data.Repositories.Common.Request;

public class InsertRequest<TData>
{
    public TData Data { get; set; }
}
