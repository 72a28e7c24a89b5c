namespace JalneTia.Common.Presentation.Network;

/// <summary>
/// How long a toast stays up, in the seconds IToastService.Show takes (its default, 2, is the short
/// one).
/// </summary>
public static class ToastDuration
{
    public const int LONG = 4;
}
