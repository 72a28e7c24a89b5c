using System;

namespace JalneTia;

/// <summary>
/// One button of an action sheet; Action is null for a button that only closes the sheet.
/// </summary>
public class ActionSheetItem
{
    public string Caption { get; }
    public ActionSheetButtonType ButtonType { get; }
    public Action Action { get; }

    public ActionSheetItem(string caption, ActionSheetButtonType buttonType, Action action)
    {
        Caption = caption;
        ButtonType = buttonType;
        Action = action;
    }
}
