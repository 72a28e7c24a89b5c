/*
 * Resource-dictionary code-behind whose constructor loads its markup; the four constants hold key
 * strings that code can use to look up label styles.
 */
namespace JalneTia;

public partial class LabelStyles : ResourceDictionary
{
    public const string TitleLabelKey = "TitleLabel";
    public const string NormalLabelKey = "NormalLabel";
    public const string DetailLabelKey = "DetailLabel";
    public const string SmallLabelKey = "SmallLabel";

    public LabelStyles()
    {
        InitializeComponent();
    }
}
