/*
 * Declares an empty public class with no members.
 */
namespace JalneTia
{
    public class water_title_text_color
    {
    }
}
