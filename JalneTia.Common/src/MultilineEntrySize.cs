/*
 * Multiline entry sizes whose explicit values 0, 1, 3, 6 and 12 are not consecutive.
 */
namespace JalneTia;

public enum MultilineEntrySize
{
	None = 0,
	Small = 1,
	Medium = 3,
	Large = 6,
	ExtraLarge = 12
}
