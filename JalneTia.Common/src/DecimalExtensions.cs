namespace JalneTia
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Rounds a money amount to cents, halves away from zero as the entities' totals do.
        /// </summary>
        public static decimal Round(this decimal value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }
    }
}
