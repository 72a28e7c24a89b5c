/*
 * Lets the purchases list view be created without arguments, loading its layout from markup.
 */
namespace JalneTia;

using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Purchases;

public partial class PurchasesListView : MauiView<PurchasesListViewModel>
{
    public PurchasesListView()
    {
        // Loads the XAML-defined content into this partial class.
        this.InitializeComponent();
    }
}
