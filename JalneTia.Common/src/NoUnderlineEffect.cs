namespace JalneTia;

/// <summary>
/// Effect that removes an input's underline; the platform effect (NoUnderlinePlatformEffect) does
/// the work.
/// </summary>
public class NoUnderlineEffect : RoutingEffect
{
}
