/*
 * Job source on the API side. Unlike the legacy job source, it only offers the job list query,
 * which returns list items in a response wrapper.
 */
using System.Threading.Tasks;

using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Jobs.Request;
using Mellatra.Core.Infrastructure;

namespace Mellatra.Core.Data.Repositories.Jobs.DataSources.Interfaces;

public interface IJobApiDataSource : IDataSource
{
    Task<GetResponse<JobListItemData>> GetAsync(GetJobListRequest request);
}
