/*
 * Maps a route string to a ViewModel.
 */
namespace JalneTia
{
	public interface IRouteService
	{
		ViewModel GetViewModel(string route);
	}
}
