/*
 * Resource-dictionary code-behind whose constructor only loads its markup through
 * InitializeComponent.
 */
namespace JalneTia;

public partial class MiscellaneousStyles : ResourceDictionary
{
    public MiscellaneousStyles()
    {
        InitializeComponent();
    }
}
