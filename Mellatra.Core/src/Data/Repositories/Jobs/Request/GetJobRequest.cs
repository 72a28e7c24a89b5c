/*
 * Asks for one job by its Guid id and adds nothing else.
 */
using Mellatra.Core.Data.Repositories.Common.Request;
using System;

namespace Mellatra.Core.Data.Repositories.Jobs.Request;

public class GetJobRequest : GetByIdRequest<Guid>
{
}
