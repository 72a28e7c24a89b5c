/*
 * Three view presentation styles, numbered 0 to 2 in declaration order.
 */
namespace JalneTia;

public enum ViewPresentationStyle
{
	Workspace,
	Popover,
	Modal
}
