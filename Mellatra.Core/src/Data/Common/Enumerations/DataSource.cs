/*
 * Chooses whether a repository reads from the legacy store or the API.
 */
namespace Mellatra.Core.Data.Common.Enumerations;

public enum DataSource
{
    Legacy,
    Api
}
