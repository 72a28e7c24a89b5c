/*
 * Marks whether a data object is newly created or already stored.
 */
namespace Mellatra.Core.Data.Common.Enumerations;

public enum DataState
{
    New,
    Existing
}
