namespace JalneTia;

/// <summary>
/// Effect that gives an entry a clear button; the platform effect (ClearEntryEffect) does the work.
/// </summary>
public class ClearEntry : RoutingEffect
{
}
