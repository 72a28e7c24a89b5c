/*
 * Loading page that sets a light status bar, builds its XAML, then binds to the given view model.
 */
namespace JalneTia
{
    public partial class LoadingView : MonoFormsView<LoadingViewModel>
    {
        public LoadingView(LoadingViewModel viewModel) : base(viewModel)
        {
            StatusBarType = StatusBarType.Light;

            InitializeComponent();

            BindingContext = viewModel;
        }
    }
}
