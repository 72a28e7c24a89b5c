using JalneTia.Models.Forms;

namespace JalneTia
{
    /// <summary>
    /// A labelled form section shown as one row with an arrow; tapping it runs TapCommand, which
    /// opens the section.
    /// </summary>
    public class FormSectionElementView : ListTextViewCell
    {
        public FormSectionElementView(FormSectionElement section)
        {
            TitleText = section.Label;
            AccessoryViewType = AccessoryViewType.Disclosure;
            BackgroundColor = StyleHelper.White;
        }
    }
}
