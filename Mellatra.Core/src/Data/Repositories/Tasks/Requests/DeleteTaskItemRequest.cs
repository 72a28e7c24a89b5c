/*
 * Delete request for one task item, keyed by Guid.
 */
using Mellatra.Core.Data.Repositories.Common.Request;

namespace Mellatra.Core.Data.Repositories.Tasks.Requests;

public class DeleteTaskItemRequest : DeleteRequest<Guid>
{
}
