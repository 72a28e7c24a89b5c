/*
 * Subscribes to and unsubscribes from keyboard handling, and hides the keyboard on request.
 */
namespace JalneTia
{
	public interface IKeyboardService
	{
		void Subscribe();
	
		void Unsubscribe();
		
		void HideKeyboard();
	}
}
