/*
 * Generic form view tied to a ViewModel subtype, with event-handler-shaped methods for the back,
 * option and action buttons.
 */
using System;

namespace JalneTia
{
	public interface IFormDetailView<T> where T: ViewModel
	{      
		T ViewModel { get; set; }

		void NavigationBackButtonPressed( object sender, EventArgs e );

		void OptionButtonPressed( object sender, EventArgs e );

		void ActionButtonPressed( object sender, EventArgs e );
	}
}
