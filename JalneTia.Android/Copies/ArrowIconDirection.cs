/*
 * Names the two horizontal directions an arrow icon can point.
 */
namespace JalneTia
{
    public enum ArrowIconDirection
    {
        Left,
        Right
    }
}
