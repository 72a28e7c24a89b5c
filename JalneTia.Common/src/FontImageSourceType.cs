/*
 * Selects which of six Font Awesome styles an icon glyph is drawn from.
 */
namespace JalneTia
{
	public enum FontImageSourceType
	{
		FontAwesomeBrands,
		FontAwesomeSharp,
		FontAwesomeLight,
		FontAwesomeRegular,
		FontAwesomeSolid,
		FontAwesomeThin
	}
}
