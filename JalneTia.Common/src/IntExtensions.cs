namespace JalneTia
{
    public static class IntExtensions
    {
        /// <summary>
        /// Ordinal of the number in the app's language (NumberHelper): 1st, 2nd, 3rd, 4th, 11th, 21st.
        /// </summary>
        public static string ToOrdinalString(this int number) => NumberHelper.ToOrdinalString(number);
    }
}
