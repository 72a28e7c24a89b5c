namespace JalneTia;

/// <summary>
/// A button whose padding is applied as set, for small toolbar and form buttons (the Android
/// handler maps Padding onto the native button).
/// </summary>
public class CompactButton : Button
{
}
