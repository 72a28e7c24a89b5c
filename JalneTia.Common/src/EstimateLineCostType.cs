/*
 * Integer constants that identify the cost category of an estimate line.
 */
namespace JalneTia
{
    public class EstimateLineCostType
    {
        public const int Product = 1;
        public const int Labour = 2;
        public const int Misc = 3;
        public const int BOM = 4;
    }
}
