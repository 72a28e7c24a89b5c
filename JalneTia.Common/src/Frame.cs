/*
 * Declares a Frame in this namespace that adds nothing to the MAUI Frame it derives from.
 */
namespace JalneTia;
public class Frame : Microsoft.Maui.Controls.Frame
{

}
