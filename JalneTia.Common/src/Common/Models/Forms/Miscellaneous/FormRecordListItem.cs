using JalneTia.Models.Forms;

namespace JalneTia.Common.Models.Forms.Miscellaneous;

/// <summary>
/// One row of a record list: the record and up to four lines taken from its labelled fields.
/// </summary>
public class FormRecordListItem
{
    public FormRecord Record { get; }
    public string Title { get; set; }
    public string Subtitle { get; set; }
    public string Detail { get; set; }
    public string ExtraDetail { get; set; }

    public FormRecordListItem(FormRecord record)
    {
        Record = record;
    }
}
