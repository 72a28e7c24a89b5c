/*
 * Pushes and pops views asynchronously, animated unless told otherwise.
 */
using System.Threading.Tasks;

namespace JalneTia
{
	public interface IMauiWorkspace
	{
		Task PushViewAsync(IView view, bool animated = true);
		Task PopViewAsync(bool animated = true);
	}
}
