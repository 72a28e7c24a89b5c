/*
 * Empty abstract base that list-query request types derive from.
 */
namespace Mellatra.Core.Data.Repositories.Common.Request;

public abstract class GetRequest
{
}
