/*
 * Holds the title, message and up to three option labels of a confirm dialog.
 */
using System.Diagnostics.CodeAnalysis;

namespace JalneTia;

public class ConfirmDialogData
{
    #region Properties
    public string Title { get; set; }
    public string Message { get; set; }
    public string PositiveOptionText { get; set; }
    public string NeutralOptionText { get; set; }
    public string NegativeOptionText { get; set; }
    #endregion
}
