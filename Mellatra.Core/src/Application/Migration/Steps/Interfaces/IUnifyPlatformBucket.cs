/*
 * A single asynchronous migration for a platform bucket.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Application.Migration.Steps.Interfaces;

public interface IUnifyPlatformBucket
{
    Task MigrateAsync();
}
