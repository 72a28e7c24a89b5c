/*
 * Exposes a view model's title and whether it can go back.
 */
namespace JalneTia
{
    public interface IMasterDetailViewModel
    {
        string Title { get; }
        bool CanGoBack { get; }
    }
}
