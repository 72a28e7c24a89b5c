/*
 * Pattern strings for validating input: non-blank text, an email address shape, and two length
 * ranges.
 */
namespace JalneTia
{
    public class RegularExpressions
    {
        /// <summary>
        /// The lookahead rejects input made only of whitespace.
        /// </summary>
        public static string NotEmpty => @"^(?!\s*$).+";
        public static string Email => @"^[a-zA-Z0-9._%+-]+@([a-zA-Z0-9-]+\.)+[a-zA-Z]{2,40}$";
        public static string Min2CharactersMax35 => @"^.{2,35}$";
        public static string Min8CharactersMax35 => @"^.{8,35}$";
    }
}
