/*
 * A view model that refreshes its state asynchronously on request.
 */
using System.Threading.Tasks;

namespace JalneTia
{
	public interface IRefreshableViewModel
	{
		Task RefreshStateAsync();
	}
}
