/*
 * Names three map symbol shapes: target, square and triangle.
 */
namespace JalneTia.Views.Map
{
    public enum SymbolType
    {
        Target,
        Square,
        Triangle
    }
}
