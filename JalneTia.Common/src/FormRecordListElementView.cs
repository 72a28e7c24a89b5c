using JalneTia.Models.Forms;

namespace JalneTia
{
    /// <summary>
    /// A record-list group shown as one row with its label, the number of records and an arrow;
    /// tapping it raises OnTapped, which opens the list.
    /// </summary>
    public class FormRecordListElementView : ListTextViewCell
    {
        public FormRecordListElementView(FormGroupElement group)
        {
            TitleText = group.Label;
            DetailText = (group.RecordList?.Records.Count ?? 0).ToString();
            AccessoryViewType = AccessoryViewType.Disclosure;
            BackgroundColor = StyleHelper.White;
        }
    }
}
