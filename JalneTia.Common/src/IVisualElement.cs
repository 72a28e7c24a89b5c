/*
 * Element contract with completion and focus events, using MAUI FocusEventArgs, plus a
 * focus-request method.
 */
using System;
using Microsoft.Maui.Controls;

namespace JalneTia
{
	public interface IVisualElement
	{
		event EventHandler<EventArgs> Completed;

		event EventHandler<FocusEventArgs> OnFieldFocused;

		void GetFocus(object sender, EventArgs eventArgs);
	}
}
