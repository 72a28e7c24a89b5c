/*
 * Code-behind for a card control built on SwipeCard, with its layout loaded from compiled XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia.Common.Views.Common.Controls.Modern;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EstimateCard : SwipeCard
{
	public EstimateCard()
	{
		InitializeComponent();
	} 
}
