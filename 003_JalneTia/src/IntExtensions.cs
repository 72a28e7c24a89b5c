namespace JalneTia
{
    public static class IntExtensions
    {
        /// <summary>
        /// English ordinal of the number: 1st, 2nd, 3rd, 4th, 11th, 21st.
        /// </summary>
        public static string ToOrdinalString(this int number)
        {
            var suffix = (number % 100) is >= 11 and <= 13
                ? "th"
                : (number % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" };
            return number + suffix;
        }
    }
}
