/*
 * Page with two click handlers: one opens a fixed support article and the other pops this view
 * from the workspace through its view model.
 */
using System;

namespace JalneTia;

public partial class AccountLockedView : MauiView<AccountLockedViewModel>
{
    public AccountLockedView(AccountLockedViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        // Binds the markup to the same view model passed to the base.
        BindingContext = viewModel;
    }

    public void OnContactSupport(object sender, EventArgs e)
    {
        AppContext.GetService<ISupportService>().GoToArticle("360021619113");
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false does not cancel a hardware back press in MAUI.
        return false;
    }

    public void GoBack(object sender, EventArgs e)
    {
        ViewModel.PopViewFromWorkspace();
    }
}
