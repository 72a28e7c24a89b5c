/*
 * MAUI ResourceDictionary whose constructor loads its XAML-declared entries through
 * InitializeComponent.
 */
using Microsoft.Maui.Controls;

namespace JalneTia;

public partial class PageStyles : ResourceDictionary
{
	public PageStyles()
	{
		InitializeComponent();
	}
}
