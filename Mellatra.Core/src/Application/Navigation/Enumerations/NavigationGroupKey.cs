/*
 * Groups navigation items: default, More and Sales.
 */
namespace Mellatra.Core.Application.Navigation.Enumerations;

public enum NavigationGroupKey
{
    Default,
    More,
    Sales
}
