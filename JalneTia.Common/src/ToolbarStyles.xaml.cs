/*
 * ResourceDictionary code-behind; InitializeComponent fills it with the resources its XAML
 * declares.
 */
using Microsoft.Maui.Controls;

namespace JalneTia;

public partial class ToolbarStyles : ResourceDictionary
{
	public ToolbarStyles()
	{
		InitializeComponent();
	}
}
