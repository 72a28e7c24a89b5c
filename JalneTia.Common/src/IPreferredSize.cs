/*
 * Reports an element's preferred size as a System.Drawing.Size.
 */
using System.Drawing;

namespace JalneTia
{
	public interface IPreferredSize
	{
		System.Drawing.Size PreferredSize { get; }
	}
}
