/*
 * Maps a Font Awesome style to the font family string MAUI needs on the running platform: on iOS
 * the bare family name, elsewhere the font file path followed by # and the family name.
 */
namespace JalneTia.Common.Framework.Helpers;

public static class FontImageSourceTypeExtensions
{
    public static string ConvertToFontReference(this FontImageSourceType? fontImageSourceType)
    {
        // Only the exact string "iOS" selects the bare family names; every other platform value
        // gets the file path form.
        var platform = global::Microsoft.Maui.Controls.Device.RuntimePlatform;

        if (fontImageSourceType == FontImageSourceType.FontAwesomeLight)
        {
            if (platform == "iOS")
            {
                return "FontAwesomeLight";
            }

            return "Fonts/fa-light-300.ttf#FontAwesomeLight";
        }

        if (fontImageSourceType == FontImageSourceType.FontAwesomeSharp)
        {
            if (platform == "iOS")
            {
                return "FontAwesomeSharp";
            }

            return "Fonts/fa-sharp-solid-900.ttf#FontAwesomeSharp";
        }

        if (fontImageSourceType == FontImageSourceType.FontAwesomeSolid)
        {
            if (platform == "iOS")
            {
                return "FontAwesomeSolid";
            }

            return "Fonts/fa-solid-900.ttf#FontAwesomeSolid";
        }

        if (fontImageSourceType == FontImageSourceType.FontAwesomeThin)
        {
            if (platform == "iOS")
            {
                return "FontAwesomeThin";
            }

            return "Fonts/fa-thin-100.ttf#FontAwesomeThin";
        }

        // Null and any value not matched above fall through to the regular font, e.g. a null
        // argument off iOS gives "Fonts/fa-regular-400.ttf#FontAwesomeRegular".
        if (platform == "iOS")
        {
            return "FontAwesomeRegular";
        }

        return "Fonts/fa-regular-400.ttf#FontAwesomeRegular";
    }
}
