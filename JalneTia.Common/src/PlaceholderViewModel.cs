/*
 * Holds no state or behaviour beyond its ViewModel base.
 */
namespace JalneTia;
public class PlaceholderViewModel : ViewModel
{
    #region Constructors

    public PlaceholderViewModel()
    {
    }

    #endregion Constructors
}
