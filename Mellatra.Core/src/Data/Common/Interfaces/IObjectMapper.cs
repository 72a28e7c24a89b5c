/*
 * Converts an object of one reference type into another reference type.
 */
namespace Mellatra.Core.Data.Common.Interfaces;

public interface IObjectMapper
{
    /// <summary>
    /// Builds a new destination object from the source.
    /// </summary>
    TDestination Map<TSource, TDestination>(TSource source) where TSource : class
                                                             where TDestination : class;

    /// <summary>
    /// Maps onto the supplied destination object and returns it.
    /// </summary>
    TDestination Map<TSource, TDestination>(TSource source, TDestination destination) where TSource : class
                                                                                       where TDestination : class;
}
