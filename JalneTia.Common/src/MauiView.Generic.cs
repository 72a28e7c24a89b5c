/*
 * Exposes the base view's view model as TViewModel, stored through the base property.
 */
namespace JalneTia
{
  public class MauiView<TViewModel> : MauiView where TViewModel : ViewModel
  {
    public new TViewModel ViewModel {get => (TViewModel)base.ViewModel; set => base.ViewModel = value;}

    public MauiView(TViewModel viewModel) : base(viewModel) => ViewModel = viewModel;
  }
}
