using Microsoft.Maui.Controls;

namespace JalneTia;

public partial class InputStyles : ResourceDictionary
{
	public InputStyles()
	{
		// Loads the editor styles the note screens name from XAML.
		InitializeComponent();
	}
}
