using System.Diagnostics.CodeAnalysis;

namespace JalneTia;

/// <summary>
/// Defines the types of cost that a BOM component can be.
/// </summary>
public class BOMComponentCostType
{
    /// <summary>
    /// Product cost type.
    /// </summary>
    public const int Product = 1;
    /// <summary>
    /// Labour cost type.
    /// </summary>
    public const int Labour = 2;
    /// <summary>
    /// Miscolaneous cost type.
    /// </summary>
    public const int Misc = 3;
}
