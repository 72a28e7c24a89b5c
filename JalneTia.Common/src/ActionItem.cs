using System;

namespace JalneTia;

/// <summary>
/// An action the user can choose from a list or a sheet: its caption, an optional description and
/// what it does. Enabled unless set otherwise.
/// </summary>
public class ActionItem
{
    public string Caption { get; set; }
    public string Description { get; set; }
    public bool IsEnabled { get; set; } = true;
    public Action Action { get; set; }

    public ActionItem(string caption, Action action)
    {
        Caption = caption;
        Action = action;
    }

    public override string ToString() => Caption;
}
