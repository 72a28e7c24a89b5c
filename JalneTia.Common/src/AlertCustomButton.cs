using System;

namespace JalneTia;

/// <summary>
/// An extra button of an alert, with its caption and what it does when tapped.
/// </summary>
public class AlertCustomButton
{
    public string Caption { get; set; }
    public Action Action { get; set; }
}
